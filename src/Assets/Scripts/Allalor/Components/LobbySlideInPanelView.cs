/*
 * Drives a lobby side panel that slides open and closed. Show and Hide tween the main screen
 * widget sideways by PANEL_TRANSLATION and shift each listed camera the opposite way by
 * CAMERA_ADJUSTMENT, all over half a second. A single in-transition flag makes overlapping calls
 * return false; it is cleared only by the panel tween's completion callback. While the panel is
 * open, a blocker object is active and forwards its clicks to the controller. Button clicks go to
 * the controller, and labels are refreshed from localized strings when the active language
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;
using Holoville.HOTween;

[RequireComponent(typeof(LobbySlideInPanelController))]
public class LobbySlideInPanelView : BaseStandaloneView {	
	public UIWidget			 m_MainScreenPanel;
	public LabelButton       m_ProfileButton;
	public LabelButton       m_LeaderboardButton;
	public LabelButton       m_HowToPlayButton;
	public LabelButton       m_SettingsButton;
	public UITexture		 m_LogoTexture;
	public RData			 m_LogoRData;
	public GameObject		 m_BlockerGameObject;
	public List<Camera>		 m_CameraToMoveList;

	/// <summary>
	/// Set by Show or Hide and cleared only when the main panel tween completes. The camera tweens
	/// have no callback, but they run for the same 0.5 seconds.
	/// </summary>
	bool					mIsInTransition = false;
	/// <summary>
	/// Show adds this offset and Hide subtracts it, so the panel only returns to its start if the
	/// value is unchanged between the two calls.
	/// </summary>
	public static float		PANEL_TRANSLATION = 960f;
	public static float		CAMERA_ADJUSTMENT = 424f;

	protected override void Destroy()
	{
		// Drops the texture reference that OnAwake assigned.
		m_LogoTexture.mainTexture = null;
	}

	protected override void OnAwake ()
	{
		base.OnAwake();
		// The logo data is converted for the current display definition before use; the `as` cast
		// leaves the texture null if the target is not a Texture.
		RData lLogoUiRData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_LogoRData);
		m_LogoTexture.mainTexture = lLogoUiRData.target as Texture;
	}

	protected override void OnStart ()
	{
		// Unity's overloaded != also treats destroyed objects as null, while ReferenceEquals
		// checks the raw reference. The blocker starts hidden so it only catches clicks while the
		// panel is open.
		if(m_BlockerGameObject != null && !ReferenceEquals(m_BlockerGameObject, null))
		{
			m_BlockerGameObject.SetActive(false);
		}
	}
	
	LobbySlideInPanelController TypedController
	{
		get
		{
			return mController as LobbySlideInPanelController;
		}
	}

	protected override void Localize ()
	{
		if (m_ProfileButton != null) {
			m_ProfileButton.Label.text = ESettingsStringId.GetString (ESettingsStringId.SETTINGS_BTN_PROFILE);
		}

		if (m_LeaderboardButton != null) {
			m_LeaderboardButton.Label.text = ESettingsStringId.GetString (ESettingsStringId.SETTINGS_BTN_LEADERBOARD);
		}

		if (m_HowToPlayButton != null) {
			m_HowToPlayButton.Label.text = ESettingsStringId.GetString (ESettingsStringId.SETTINGS_BTN_HOWTOPLAY);
		}

		if (m_SettingsButton != null) {
			m_SettingsButton.Label.text = ESettingsStringId.GetString (ESettingsStringId.SETTINGS_BTN_OPTIONS);
		}
	}
	
	public override void OnModelInitialized(BaseModel aModel)
	{
	}
	
	public override void OnModelReady(BaseModel aModel)
	{
		
	}
	
	public override void OnModelUpdated(BaseModel aModel)
	{

	}

	public bool Show()
	{
		// Every target position is taken from the current localPosition at call time. Refusing
		// calls mid-transition keeps them consistent: a panel at x 0 goes to 960 on Show and back
		// to 0 on Hide, while the cameras go from 0 to -424 and back.
		if(mIsInTransition == true)
		{
			return false;
		}
		
		mIsInTransition = true;
		
		// TWEEN THE CONTENT TO THE RIGHT
		TweenParms parms = new TweenParms();
		parms.AutoKill(true);
		parms.Prop("localPosition", m_MainScreenPanel.transform.localPosition + new Vector3(PANEL_TRANSLATION, 0f, 0f));
		parms.Ease(EaseType.EaseOutQuad);
		parms.OnComplete(OnTransitionComplete);
		
		HOTween.To(m_MainScreenPanel.transform, 0.50f, parms);

		for(int i = 0 ; i < m_CameraToMoveList.Count; i++)
		{
			parms = new TweenParms();
			parms.AutoKill(true);
			parms.Prop("localPosition", m_CameraToMoveList[i].transform.localPosition - new Vector3(CAMERA_ADJUSTMENT, 0f, 0f));
			parms.Ease(EaseType.EaseOutQuad);
		
			HOTween.To(m_CameraToMoveList[i].transform, 0.50f, parms);
		}

		m_BlockerGameObject.SetActive(true);
		// This click handler is added here and removed in Hide, so matched Show/Hide pairs leave
		// exactly one subscription.
		UIEventListener.Get(m_BlockerGameObject).onClick += TypedController.OnBlockerClicked;

		return true;
	}

	public bool Hide()
	{
		if(mIsInTransition == true)
		{
			return false;
		}
		
		mIsInTransition = true;
		
		// TWEEN THE CONTENT TO THE LEFT
		TweenParms parms = new TweenParms();
		parms.AutoKill(true);
		parms.Prop("localPosition", m_MainScreenPanel.transform.localPosition - new Vector3(PANEL_TRANSLATION, 0f, 0f));
		parms.Ease(EaseType.EaseInQuad);
		parms.OnComplete(OnTransitionComplete);		
		HOTween.To(m_MainScreenPanel.transform, 0.50f, parms);
		
		for(int i = 0 ; i < m_CameraToMoveList.Count; i++)
		{
			parms = new TweenParms();
			parms.AutoKill(true);
			parms.Prop("localPosition", m_CameraToMoveList[i].transform.localPosition + new Vector3(CAMERA_ADJUSTMENT, 0f, 0f));
			parms.Ease(EaseType.EaseInQuad);
			
			HOTween.To(m_CameraToMoveList[i].transform, 0.50f, parms);
		}

		m_BlockerGameObject.SetActive(false);
		UIEventListener.Get(m_BlockerGameObject).onClick -= TypedController.OnBlockerClicked;

		return true;
	}

	void OnTransitionComplete()
	{
		mIsInTransition = false;
	}

	public void AdjustCameraOnInterruptionReturn()
	{
		// Uses the first camera's x against the midpoint of -212 to decide whether the cameras
		// match the controller's open state. If the panel is open and a camera sits at 0, all
		// cameras tween to -424. If it is closed and they sit at -424, they tween back to 0. The
		// panel and the transition flag are left untouched.
		if(TypedController.IsOpened == true)
		{
			if(m_CameraToMoveList[0].transform.localPosition.x > -CAMERA_ADJUSTMENT / 2f)
			{
				// TWEEN THE CAMERA TO THE LEFT
				for(int i = 0 ; i < m_CameraToMoveList.Count; i++)
				{
					TweenParms cameraParms = new TweenParms();
					cameraParms.AutoKill(true);
					cameraParms.Prop("localPosition", m_CameraToMoveList[i].transform.localPosition - new Vector3(CAMERA_ADJUSTMENT, 0f, 0f));
					cameraParms.Ease(EaseType.EaseOutQuad);
					
					HOTween.To(m_CameraToMoveList[i].transform, 0.50f, cameraParms);
				}
			}
		}
		
		if(TypedController.IsOpened == false)
		{
			if(m_CameraToMoveList[0].transform.localPosition.x < -CAMERA_ADJUSTMENT / 2f)
			{
				// TWEEN THE CAMERA TO THE RIGHT
				for(int i = 0 ; i < m_CameraToMoveList.Count; i++)
				{
					TweenParms cameraParms = new TweenParms();
					cameraParms.AutoKill(true);
					cameraParms.Prop("localPosition", m_CameraToMoveList[i].transform.localPosition + new Vector3(CAMERA_ADJUSTMENT, 0f, 0f));
					cameraParms.Ease(EaseType.EaseInQuad);
					
					HOTween.To(m_CameraToMoveList[i].transform, 0.50f, cameraParms);
				}
			}
		}
	}
	
	protected override void RegisterEvents ()
	{
		if (m_ProfileButton != null) {
			// Each subscription is mirrored in UnregisterEvents with the same null checks, so
			// repeated register/unregister cycles do not stack handlers.
			UIEventListener.Get (m_ProfileButton.gameObject).onClick += TypedController.OnProfileButtonClicked;
		}
		if (m_LeaderboardButton != null) {
			UIEventListener.Get (m_LeaderboardButton.gameObject).onClick += TypedController.OnLeaderboardButtonClicked;
		}
		if (m_HowToPlayButton != null) {
			UIEventListener.Get (m_HowToPlayButton.gameObject).onClick += TypedController.OnHowToPlayButtonClicked;
		}
		if (m_SettingsButton != null) {
			UIEventListener.Get (m_SettingsButton.gameObject).onClick += TypedController.OnSettingsButtonClicked;
		}
	}
	
	protected override void UnregisterEvents ()
	{
		if (m_ProfileButton != null) {
			UIEventListener.Get (m_ProfileButton.gameObject).onClick -= TypedController.OnProfileButtonClicked;
		}
		if (m_LeaderboardButton != null) {
			UIEventListener.Get (m_LeaderboardButton.gameObject).onClick -= TypedController.OnLeaderboardButtonClicked;
		}
		if (m_HowToPlayButton != null) {
			UIEventListener.Get (m_HowToPlayButton.gameObject).onClick -= TypedController.OnHowToPlayButtonClicked;
		}
		if (m_SettingsButton != null) {
			UIEventListener.Get (m_SettingsButton.gameObject).onClick -= TypedController.OnSettingsButtonClicked;
		}
	}
	
	protected override void OnActiveLanguageChanged ()
	{
		Localize();	
	}
}
