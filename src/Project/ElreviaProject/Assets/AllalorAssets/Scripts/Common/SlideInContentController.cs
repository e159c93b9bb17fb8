/*
 * Drives a slide-in through its states by writing the model and pushing it to the view, which
 * plays the matching animation and reports back through its completion events. InitInfos must run
 * before OnStart, since it creates the model. Close requests made while sliding in are held until
 * the slide-in finishes.
 */
using UnityEngine;

public class SlideInContentController : BaseSlideInController
{
    protected					SlideInContentView					mPopupView;
	protected					SlideInContentModel					mPopupModel;
	
	/// <summary>
	/// Set when a close was requested during the slide-in, so the slide-out plays right after it.
	/// </summary>
	private						bool								mCloseAfterTweenIn;

	public SlideInContentController() : base()
	{
	}
	
    public override void InitInfos(object aInfos)
    {
        base.InitInfos(aInfos);

		mPopupModel 					= new SlideInContentModel();
    }
	
    protected override void OnAwake()
    {
        base.OnAwake();
        
		mCloseAfterTweenIn				= false;
		mPopupView						= mView as SlideInContentView;
		mPopupView.OnTweenInComplete	+= OnTweenInComplete;
		mPopupView.OnTweenOutComplete	+= OnTweenOutComplete;
    }

    protected override void OnStart()
    {
        base.OnStart();
        
		// The first push uses the model's default Start state, which only lets the view record the
		// container's resting anchors.
		UpdateView();
        mPopupModel.SlideState			= SlideInContentModel.ESlideState.TweenIn;
        UpdateView();
    }

    protected void UpdateView()
    {
		mPopupView.ApplyModel( mPopupModel );
    }
    
    public void TweenOut()
    {
        // Requests in the Start or TweenOut states are ignored, so repeated back presses do not
        // restart the slide-out.
        if( mPopupModel.SlideState == SlideInContentModel.ESlideState.Wait )
        {
            OnTweenOut();
        }       
        else if( mPopupModel.SlideState == SlideInContentModel.ESlideState.TweenIn )
        {
            // Deferred because the view reads the anchors when a state is applied; starting the
            // slide-out mid-tween would take the moving positions as the rest.
            mCloseAfterTweenIn = true;
        }
    }

    private void OnTweenOut()
    {
        mPopupModel.SlideState = SlideInContentModel.ESlideState.TweenOut;
        UpdateView();
    }
	
	protected virtual void OnTweenInComplete()
	{
        mPopupView.OnTweenInComplete -= OnTweenInComplete;
		mPopupModel.SlideState = SlideInContentModel.ESlideState.Wait;
		UpdateView();

        // If the slide had to be closed after tween in, do it now !
		if( mCloseAfterTweenIn == true )
		{
            OnTweenOut();
		}
	}
	
	protected virtual void OnTweenOutComplete()
	{
        mPopupView.OnTweenOutComplete -= OnTweenOutComplete;
        // The base close is needed because this class's CloseSlideIn override only tweens out,
        // which is ignored in the TweenOut state.
        base.CloseSlideIn();
	}

    protected override void Destroy()
    {
        mPopupView.OnTweenOutComplete -= OnTweenOutComplete;
        mPopupView.OnTweenInComplete -= OnTweenInComplete;
        
        base.Destroy();
    }
    
    public override void CloseSlideIn()
    {
        TweenOut();
    }
    
    public override void ExecuteBackButton()
    {
        TweenOut();
    }
	
	public void BackgroundClicked()
	{
        TweenOut();
	}
}
