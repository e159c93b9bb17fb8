/*
 * Holds a popup's current slide state, which begins at Start because that is the enum's first
 * member, and raises the model-updated notification on every change, even when the new state
 * equals the old one.
 */
using UnityEngine;

public class PopupSlideModel : BaseModel
{
    public enum ESlideState
    {
        Start,
        TweenIn,
        Wait,
        TweenOut
    }
    #region properties
    public ESlideState SlideState 
    { 
        get
        {
            return mSlideState; 
        }
    }
    #endregion
    #region members
    private ESlideState mSlideState;
    #endregion
    #region public
    public void ChangeSlideState(ESlideState aNewSlideState)
    {
        mSlideState = aNewSlideState;
        RaiseModelUpdated();
    }
    #endregion
    #region protected
      #region BaseModel
    protected override void Destroy()
    {
    }
      #endregion
    #endregion
}
