/*
 * Routes the credits slide-in's back actions to stop the scroll and slide out, and starts the
 * scroll only once the slide-in has fully arrived.
 */
using UnityEngine;

[ RequireComponent( typeof( CreditsSlideInView ) ) ]
public class CreditsSlideInController : SlideInContentController
{
	public CreditsSlideInController() : base()
	{
       
    }
	
	public override bool ExecuteBackAction()
	{
		OnBackButtonClicked();
		return true;
	}
	
	public void OnBackButtonClicked()
	{
		(mView as CreditsSlideInView).StopScrolling();
		TweenOut();
	}
	
	protected override void OnTweenInComplete()
    {
        base.OnTweenInComplete();
        (mView as CreditsSlideInView).StartScrolling();
    }
}
