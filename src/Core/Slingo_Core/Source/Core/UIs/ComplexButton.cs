/*
 * Treats every UIButton under this object, found once in Awake, as one control that is turned on
 * or off together. Disabling stores each button's click and press listeners in arrays that share
 * the button's index. It then puts in a click handler that plays a sound. Enabling puts the stored
 * listeners back and empties the arrays. Awake must run before IsEnabled is set or OnDestroy runs,
 * because Enable and OnDestroy both read the arrays it builds.
 */
using BelmeZa;
using System;
using UnityEngine;

public class ComplexButton : UnityBehaviour
{
    //target register
    public UILabel Label;
    //Bool
    private bool mIsEnabled = false;
    //Array
    private UIButton[] mUIButtonList;
    /// <summary>
    /// Stored click listener for the button at the same index in mUIButtonList. Null means nothing
    /// is stored.
    /// </summary>
    private UIEventListener.VoidDelegate[] mClickDelegateList;
    private UIEventListener.BoolDelegate[] mPressDelegateList;

    /// <summary>
    /// Destroy component.
    /// </summary>
    protected override void OnDestroy()
    {
        Label = null;
        // Takes the disabled-state click handler off each listener, so no button calls back into
        // this component after it is destroyed.
        for (int aIndex = mUIButtonList.Length, lLoopIndex = 0; lLoopIndex < aIndex; ++lLoopIndex)
        {
            UIButton lButtonList = mUIButtonList[lLoopIndex];
            UIEventListener.Get(lButtonList.gameObject).onClick -= OnDisablePressed;
        }
        mUIButtonList = null;
        mClickDelegateList = null;
        mPressDelegateList = null;
        base.OnDestroy();
    }
    //Function Called by Unity Event Awake
    private void Awake()
    {
        mIsEnabled = true;
        mUIButtonList = GetComponentsInChildren<UIButton>();
        mClickDelegateList = new UIEventListener.VoidDelegate[mUIButtonList.Length];
        mPressDelegateList = new UIEventListener.BoolDelegate[mUIButtonList.Length];
        for (int aIndex = mUIButtonList.Length, lLoopIndex = 0; lLoopIndex < aIndex; ++lLoopIndex)
        {
            mClickDelegateList[lLoopIndex] = null;
            mPressDelegateList[lLoopIndex] = null;
        }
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
            // Enable runs only on a real change. For example, Awake sets true, so setting true
            // again does nothing, while setting false stores the listeners once.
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
        for (int aIndex = mUIButtonList.Length, lLoopIndex = 0; lLoopIndex < aIndex; ++lLoopIndex)
        {
            UIButton lButtonList = mUIButtonList[lLoopIndex];
            lButtonList.enabled = aIsEnabled;
            lButtonList.SetState(aIsEnabled == true ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false);
            if (aIsEnabled)
            {
                UIEventListener.Get(lButtonList.gameObject).onClick -= OnDisablePressed;
                // A stored null listener is skipped. In that case the listener stays empty after
                // the sound handler is removed above.
                if (mClickDelegateList[lLoopIndex] != null)
                {
                    // Assigning puts back the stored listener whole. Clearing the slot lets the
                    // next disable store whatever listeners are current then.
                    UIEventListener.Get(lButtonList.gameObject).onClick = mClickDelegateList[lLoopIndex];
                    mClickDelegateList[lLoopIndex] = null;
                }
                if (mPressDelegateList[lLoopIndex] != null)
                {
                    UIEventListener.Get(lButtonList.gameObject).onPress = mPressDelegateList[lLoopIndex];
                    mPressDelegateList[lLoopIndex] = null;
                }
            }
            else
            {
                // A value is stored only into an empty slot, so a listener that is already stored
                // is never replaced by the sound handler.
                if (mClickDelegateList[lLoopIndex] == null)
                {
                    mClickDelegateList[lLoopIndex] = UIEventListener.Get(lButtonList.gameObject).onClick;
                }
                if (mPressDelegateList[lLoopIndex] == null)
                {
                    mPressDelegateList[lLoopIndex] = UIEventListener.Get(lButtonList.gameObject).onPress;
                }
                // Assigning here replaces all click listeners with the sound handler. Clearing
                // onPress means no press callback runs while the buttons are disabled.
                UIEventListener.Get(lButtonList.gameObject).onClick = OnDisablePressed;
                UIEventListener.Get(lButtonList.gameObject).onPress = null;
            }
        }
    }
    /// <summary>
    /// Will trigger Warning Sound if button is disabled
    /// </summary>
    /// <param name="aGameObject">The gameobject raising the event</param>
    private void OnDisablePressed(GameObject aGameObject)
    {
        AudioController.Play(ESoundId.None.ToString());
    }
}
