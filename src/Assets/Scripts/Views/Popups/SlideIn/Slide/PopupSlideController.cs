/*
 * Drives a popup through its slide states: OnStart puts the model in TweenIn and tells the view to
 * animate, and the view's completion callbacks then move it to Wait and finally close the popup. A
 * close requested during the slide-in is deferred by a flag and runs when the slide-in completes,
 * while a request in any state other than Wait or TweenIn is ignored. The chosen EPopupResult is
 * kept until the slide-out finishes and only then passed to the base close.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopupSlideController : BasePopupController
{
    #region members
    protected PopupSlideView mPopupView;
    protected PopupSlideModel mPopupModel;
    protected EPopupResult mPopupResult;
    /// <summary>
    /// Set when a close is requested mid slide-in; OnTweenInComplete checks it to start the
    /// slide-out right away.
    /// </summary>
    private bool mCloseAfterTweenIn = false;
    #endregion
    #region protected
      #region BasePopupController
    protected override void Destroy()
    {
        mPopupView.OnTweenOutComplete -= OnTweenOutComplete;
        mPopupView.OnTweenInComplete -= OnTweenInComplete;
        base.Destroy();
    }
    protected override void OnStart()
    {
        base.OnStart();

        mPopupView = mView as PopupSlideView;
        mPopupView.OnTweenInComplete += OnTweenInComplete;
        mPopupView.OnTweenOutComplete += OnTweenOutComplete;

        mPopupModel = new PopupSlideModel();
        mPopupModel.ChangeSlideState(PopupSlideModel.ESlideState.TweenIn);
        mPopupView.OnPopupModelUpdated(mPopupModel);
    }
    protected virtual void OnTweenInComplete()
    {
        mPopupModel.ChangeSlideState(PopupSlideModel.ESlideState.Wait);
        mPopupView.OnPopupModelUpdated(mPopupModel);
        if(mCloseAfterTweenIn)
        {
            ExecuteTweenOut();
        }
    }
    protected void TweenOut()
    {
            
        if(mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait)
        {
            ExecuteTweenOut();
        }
        else if(mPopupModel.SlideState == PopupSlideModel.ESlideState.TweenIn)
        {
            mCloseAfterTweenIn = true;
        }
    }
    private void ExecuteTweenOut()
    {
        mPopupModel.ChangeSlideState(PopupSlideModel.ESlideState.TweenOut);
        mPopupView.OnPopupModelUpdated(mPopupModel);
    }
    protected virtual void OnTweenOutComplete()
    {
        base.ClosePopup(mPopupResult);
    }
    public override void ClosePopup(EPopupResult aPopupResult)
    {
        mPopupResult = aPopupResult;
        TweenOut();
    }
      #endregion
    #endregion
}
