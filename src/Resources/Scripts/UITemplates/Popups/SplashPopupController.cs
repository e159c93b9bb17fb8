/*
 * Shows the splash popup on a fixed timeline: fade in for 0.5 s, hold for 2 s, fade out for 0.5 s,
 * wait one fixed update, then close, about 3 s in all.
 */
using System.Collections;
using UnityEngine;

[RequireComponent( 
	typeof( SplashPopupView ) 
)]
public class SplashPopupController : BasePopupController 
{
	private const float DISPLAY_DURATION 	= 2.0f;
	private const float FADE_DURATION 		= 0.5f;

	public SplashPopupController()
	{
		
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		StartCoroutine( DisplayCoroutine() );
	}

	/// <summary>
	/// Left empty so the back button cannot cut the splash short.
	/// </summary>
	public override void ExecuteBackButton()
	{

	}

	private IEnumerator DisplayCoroutine()
	{
		( mView as SplashPopupView ).FadeIn( FADE_DURATION );

		yield return new WaitForSeconds( FADE_DURATION );
	
		yield return new WaitForSeconds( DISPLAY_DURATION );

		( mView as SplashPopupView ).FadeOut( FADE_DURATION );

		yield return new WaitForSeconds( FADE_DURATION );

		yield return new WaitForFixedUpdate();

		ClosePopup();
	}
}
