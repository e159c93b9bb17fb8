using BelmeZa;

/// <summary>
/// Single-button variant. Disabling only flips UIButton.isEnabled and leaves its handlers in place.
/// </summary>
public class LabelButton : UnityBehaviour
{
    //target register
    public UILabel Label;
    //Bool
    private bool mIsEnabled = false;
    //GameObject References
    private UIButton mUIButton;

    /// <summary>
    /// Destroy component.
    /// </summary>
    protected override void OnDestroy()
    {
        Label = null;
        mUIButton = null;
        base.OnDestroy();
    }
    //Function Called by Unity Event Awake
    private void Awake()
    {
        mIsEnabled = true;
        // Expects a UIButton on the same GameObject.
        mUIButton = GetComponent<UIButton>();
    }
    /// <summary>
    /// Gets or sets whether the button is enabled.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance pressed enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsEnabled
    {
        get { return mIsEnabled; }
        set
        {
            // Starts enabled after Awake, and repeated sets are ignored.
            if (value != mIsEnabled)
            {
                mIsEnabled = value;
                Enable(mIsEnabled);
            }
        }
    }
    /// <summary>
    /// Enables the sprite button & activate box collider.
    /// </summary>
    /// <param name="aIsEnabled">If set to <c>true</c> [b is enabled].</param>
    private void Enable(bool aIsEnabled)
    {
        mUIButton.isEnabled = aIsEnabled;
    }
}
