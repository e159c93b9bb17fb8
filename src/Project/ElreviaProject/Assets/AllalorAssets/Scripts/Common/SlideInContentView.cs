/*
 * Plays a slide-in's entry and exit animations by tweening the container's left and right relative
 * anchors, and tells listeners when each finishes. ApplyModel records the anchors as the resting
 * layout each time a state is applied, then starts the tween for that state. It also creates and
 * later removes the shared HUD.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;
using BelmeZa;

public abstract class SlideInContentView : BaseSlideInView
{
	/// <summary>
	/// Start as empty delegates so they can be invoked without a null check.
	/// </summary>
	public Action OnTweenInComplete		= delegate { };
	public Action OnTweenOutComplete    = delegate { };
    
	public UIWidget						m_Container;
    public UIWidget                     m_HUDContainerWidget;
		
	protected GameObject				mHudGameObject;
	
	/// <summary>
	/// Duration in seconds of both the slide-in and the slide-out tweens.
	/// </summary>
	private const float					BG_START_FADE_OUT_TIME				= 0.5f;
	private const float					CONTAINER_START_FADE_IN_TIME		= 0.3f;
	private const float					CONTAINER_FADE_TIME					= 0.25f;
	private const float					CONTAINER_OFFSET					= 1.0f;
	private const float					CONTAINER_BOUNCE_OFFSET				= 0.0f;
	private const float					CONTAINER_BOUNCE_TIME				= 0.0f;
	
	private float						mAnchorLeftPos;
	private float						mAnchorRightPos;
	
	protected SlideInContentView() : base()
	{
	}

    protected override void Destroy()
    {
        // The HUD is removed only if one was created and the HUD manager still exists.
        if( mHudGameObject != null && MonoSingleton< HUDManager >.IsInstantiated )
        {
            MonoSingleton< HUDManager >.Instance.RemoveDefaultHUD( mHudGameObject );
        }

    }
	
    public virtual void ApplyModel( SlideInContentModel aModel )
	{
		// Read on every call, so the stored rest positions are only right when the container is
		// not mid-tween.
		mAnchorLeftPos						= m_Container.leftAnchor.relative;
		mAnchorRightPos						= m_Container.rightAnchor.relative;
        if( aModel.SlideState == SlideInContentModel.ESlideState.TweenIn )
		{
			StartCoroutine( TweenIn() );
			MonoSingleton< AudioManager >.Instance.PlaySound( ESoundId.MenuSlide, 1.0f, 0.0f, 0.0f );
        }
		else if( aModel.SlideState == SlideInContentModel.ESlideState.TweenOut )
		{
			StartCoroutine( TweenOut() );
		}
		else if( aModel.SlideState == SlideInContentModel.ESlideState.Start )
		{
		}
	}

    protected override void Localize()
    {
    }    
	
    public override void OnModelInitialized( BaseModel aModel )
    {
    }

    public override void OnModelReady( BaseModel aModel )
    {
    }
    
    public override void OnModelUpdated( BaseModel aModel )
    {
    }
	
	private IEnumerator TweenIn()
	{
		// Shifts both anchors by one relative unit so the container starts offset, then tweens
		// them back to the stored rest positions.
		m_Container.leftAnchor.relative++;
		m_Container.rightAnchor.relative++;
		TweenParms parms	= new TweenParms().Prop( "relative", mAnchorLeftPos ).Ease( EaseType.EaseInExpo );
		HOTween.To( m_Container.leftAnchor, BG_START_FADE_OUT_TIME, parms );
		parms				= new TweenParms().Prop( "relative", mAnchorRightPos ).Ease( EaseType.EaseInExpo );
		HOTween.To( m_Container.rightAnchor, BG_START_FADE_OUT_TIME, parms );
		yield return new WaitForSeconds( BG_START_FADE_OUT_TIME );
		// Sets the exact rest values after the wait so the completion event always sees the
		// container at rest.
		m_Container.leftAnchor.relative		= mAnchorLeftPos;
		m_Container.rightAnchor.relative	= mAnchorRightPos;
        NotifyTweenInComplete();
	}
    
    private void NotifyTweenInComplete()
    {
        // The subclass hook runs before the event listeners.
        OnSlideInTweenComplete();
        OnTweenInComplete();
    }
    
    protected virtual void OnSlideInTweenComplete()
    {
    }
	
	private IEnumerator TweenOut()
	{
		// Moves both anchors one offset beyond rest; the rest values are not restored after the
		// slide-out.
		TweenParms parms	= new TweenParms().Prop( "relative", mAnchorLeftPos + CONTAINER_OFFSET ).Ease( EaseType.EaseOutExpo );
		HOTween.To( m_Container.leftAnchor, BG_START_FADE_OUT_TIME, parms );
		parms				= new TweenParms().Prop( "relative", mAnchorRightPos + CONTAINER_OFFSET ).Ease( EaseType.EaseOutExpo );
		HOTween.To( m_Container.rightAnchor, BG_START_FADE_OUT_TIME, parms );
		yield return new WaitForSeconds( BG_START_FADE_OUT_TIME );
        OnTweenOutComplete();
	}

    protected void InstantiateDefaultHUD( Action aContextualButtonCallback )
    {
        // Uses an empty title and a back button.
        InstantiateDefaultHUD( aContextualButtonCallback, string.Empty );
    }

    protected void InstantiateDefaultHUD( Action aContextualButtonCallback, string aTitleToDisplay )
    {
        HUDOptions options      = new HUDOptions( aContextualButtonCallback, aTitleToDisplay,  HUDOptions.EContextualButtonType.BackButton );
        // Kept so Destroy can remove this HUD.
        mHudGameObject          = MonoSingleton<HUDManager>.Instance.InstantiateDefaultHUD( m_HUDContainerWidget, options );
    }

    protected void InstantiateDefaultHUD( HUDOptions aHUDOptions )
    {
        mHudGameObject          = MonoSingleton<HUDManager>.Instance.InstantiateDefaultHUD( m_HUDContainerWidget, aHUDOptions );
    }
}
