/*
 * Loads the logo texture for the current display definition on awake and drops the reference on
 * destroy. FadeIn and FadeOut tween the fade widget's alpha linearly to 0 or to 1 over the given
 * time, and each tween is auto-killed when it finishes. The controller decides when each fade runs
 * and how long it lasts.
 */
using Holoville.HOTween;
using UnityEngine;
using BelmeZa;

[RequireComponent( 
	typeof( SplashPopupController )
)]
public class SplashPopupView : BasePopupView 
{
	public UITexture m_LogoTexture;
	public RData     m_LogoTextureRData;
	public UIWidget  m_FadeWidget;

	private const float FADE_DURATION = 0.5f;

	protected override void Destroy()
	{
		m_LogoTexture.mainTexture = null;
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		RData rData = NGUIRetinaManager.ConvertRDataToCurrenDef( m_LogoTextureRData );
		m_LogoTexture.mainTexture = rData.target as Texture;
	}

	protected override void Localize()
	{
	}

	public void FadeIn( float aFadeDuration )
	{
		TweenParms tweenParms = new TweenParms();
		tweenParms.AutoKill( true );
		tweenParms.Prop( "alpha", 0.0f );					
		tweenParms.Ease( Holoville.HOTween.EaseType.Linear );

		HOTween.To( m_FadeWidget, aFadeDuration, tweenParms );
	}
	
	public void FadeOut( float aFadeDuration )
	{
		TweenParms tweenParms = new TweenParms();
		tweenParms.AutoKill( true );
		tweenParms.Prop( "alpha", 1.0f );				
		tweenParms.Ease( Holoville.HOTween.EaseType.Linear );

		HOTween.To( m_FadeWidget, aFadeDuration, tweenParms );
	}
}
