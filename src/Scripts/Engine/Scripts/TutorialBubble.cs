/*
 * Resizes a speech bubble's sprite and its label together, keeping the label 100 units smaller on
 * each axis. Awake caches the sprite from the same object.
 */
using BelmeZa;
using UnityEngine;

public class TutorialBubble : UnityBehaviour
{
    public UILabel m_BubbleLabel;
    
    private UISprite m_BubbleBackground;
    
    protected void Awake()
    {
        m_BubbleBackground = GetComponent<UISprite>();
    }
    
    protected override void OnDestroy()
    {
        m_BubbleLabel      = null;
        m_BubbleBackground = null;
        
        base.OnDestroy();
    }

    public void SetBubbleSize(int aWidth, int aHeight)
    {
        m_BubbleBackground.SetDimensions(aWidth,aHeight);
        // For example, a 697 x 335 bubble gets a 597 x 235 label.
        m_BubbleLabel.SetDimensions(aWidth - 100, aHeight - 100);
    }
}
