/*
 * Runs a tutorial step that turns a press in the hole rectangle into a grid click. OnDaubCase
 * casts a ray from the mouse through the camera given by SetCamera and reads a cell number from
 * the name of the hit collider. It converts that number to two grid coordinates and passes them to
 * the GridController from SetGridController. It then completes the action and the tutorial. Both
 * references are optional and Dispose clears them; the character, bubble and text are fixed in the
 * overrides.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class SuperJokerTutorial : AbstractTutorial
{
    private Rect mHoleTarget;
    private GridController mGridController;
    
    private Camera mCamera;
    
    public SuperJokerTutorial(Rect aTarget)
    {
        mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
    }

    public override void Dispose()
    {
		mCamera = null;
        mGridController = null;
        
        base.Dispose();
    }

    public override void Init()
    {
        base.Init();
    }

    public override ETutorial TutorialType
    {
        get
        {
            return ETutorial.SuperJoker;
        }
    }

    public override Rect BlockerHoleTarget
    {
        get
        {
            return mHoleTarget;
        }
        set
        {
            mHoleTarget = value;
        }
    }

    public override Dictionary<Rect, UIEventListener.BoolDelegate> GetActionList
    {
        get
        {
            Dictionary<Rect, UIEventListener.BoolDelegate> list = new Dictionary<Rect, UIEventListener.BoolDelegate>();
            
			list.Add(mHoleTarget, OnDaubCase);
            
            return list;
        }
    }

    public override ETutorialCharacter GetCharacterType
    {
        get
        {
            return ETutorialCharacter.Cherub;
        }
    }
    
    public override ETutorialPointer GetPointerType
    {
        get
        {
            return ETutorialPointer.None;
        }
    }
    
    public override ETutorialBubble GetBubbleType
    {
        get
        {
            return ETutorialBubble.RightPoint;
        }
    }
    
	public void SetGridController( GridController aGridController )
	{
		mGridController = aGridController;
	}

	public void SetCamera(Camera aCamera)
    {
        mCamera = aCamera;
    }

    public override void SetCharacter(GameObject aCharacter)
    {
        aCharacter.transform.localPosition = new Vector3 (387.4f, -600, 0);
    }

    public override void SetTutorialHand(GameObject aHand)
    {
    }

    public override void SetTextBubble(TutorialBubble aBubble)
    {
        aBubble.SetBubbleSize(697, 335);
        aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_REELSUPJOKER);
        aBubble.transform.localPosition = new Vector3(-222f, -600, 0);
    }

	public void OnDaubCase(GameObject aTarget, bool aIsPressed)
	{
		if (!aIsPressed)
			return;
		
		if (!mActionCanBeDone)
			return;

        // Without a camera no grid click is made, but the completion calls after this block still
        // close the tutorial.
        if (mCamera != null)
        {
            Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);

            // Only colliders on layer 10 are hit, and RaycastAll returns every one along the ray,
            // not just the nearest.
            RaycastHit[] hit = Physics.RaycastAll(ray, Mathf.Infinity, 1 << 10);
            
            if (hit != null)
            {
                for (int i = 0; i < hit.Length; ++i)
                {
                    RaycastHit h = hit[i];

                    // Colliders named "Blocker" are skipped, and the break below stops the loop
                    // after the first other hit, so at most one cell is clicked.
                    if (h.collider == null || h.collider.name == "Blocker")
                        continue;

                    int startIndex = h.collider.name.IndexOf("[");

                    // Expects a name that ends in a bracketed integer: for "A[7]" startIndex is 1
                    // and Substring(2, 4 - 1 - 2) gives "7"; int.Parse throws on anything that is
                    // not an integer.
                    string reverseNumber = h.collider.name.Substring( startIndex + 1, h.collider.name.Length - startIndex - 2 );

                    // The parsed number is subtracted from 24: "7" gives 17, so height is 17 /
                    // GRID_DIMENSION and width is the remainder.
                    int reverseIndex = 24 - int.Parse(reverseNumber);

                    int height = reverseIndex / GridSize.GRID_DIMENSION;

                    int width = reverseIndex - height * GridSize.GRID_DIMENSION;

                    if (mGridController != null)
                    {
                        mGridController.ProcessGridClick(height, width);
                    }

                    break;
                }
            }
        }
        
        // Runs whether or not a cell was found, so every accepted press ends the tutorial.
        CompleteAction();
		CompleteTutorial();
	}
}
