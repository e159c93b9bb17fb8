/*
 * Shows and hides a pause sprite with a scale tween, and passes RenderAdjustment to optional blast
 * and pattern children in Awake. Hiding plays the tween in reverse and deactivates the sprite when
 * it finishes.
 */
using UnityEngine;
using BelmeZa;

public class GridOverlay : UnityBehaviour
{
	public UISprite							m_PauseSprite;
	public TweenScale						m_PauseTween;

	public int								RenderAdjustment;

	public GridCaseBlast					Blast { get { return mCaseBlast; } }

	public GridCasePattern					Pattern { get { return mCasePattern; } }

	private GridCaseBlast					mCaseBlast;
	private GridCasePattern					mCasePattern;
	private EventDelegate					mDelegate;


	void Awake()
	{
		mCaseBlast = GetComponentInChildren<GridCaseBlast>();
		if(mCaseBlast != null)
		{
			mCaseBlast.SetAdjustment(RenderAdjustment);
		}
		
		mCasePattern = GetComponentInChildren<GridCasePattern>();
		if(mCasePattern != null)
		{
			mCasePattern.SetAdjustment(RenderAdjustment);
		}
	}

	protected override void OnDestroy()
	{
		mCasePattern = null;
		mCaseBlast = null;
		base.OnDestroy();
	}
	
	public void ShowPauseOverlay()
	{
		m_PauseSprite.gameObject.SetActive(true);
		// Dropping the pending finish delegate stops a hide that is still reversing from
		// deactivating the sprite after this show.
		m_PauseTween.RemoveOnFinished(mDelegate);
		m_PauseTween.PlayForward();
	}

	public void HidePauseOverlay()
	{
		// The returned delegate is kept so OnTweenDone or a later show can remove it, which makes
		// the callback one-shot.
		mDelegate = EventDelegate.Add(m_PauseTween.onFinished, OnTweenDone);
		m_PauseTween.PlayReverse();
	}

	private void OnTweenDone()
	{
		m_PauseTween.RemoveOnFinished(mDelegate);
		m_PauseSprite.gameObject.SetActive(false);
	}
}
