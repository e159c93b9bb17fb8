/*
 * Shows an incoming challenge row with the opponent's name and a countdown to its timeout, plus
 * launch and delete actions. UpdateContent enables the click handlers and swipe, and OnPool
 * removes them. Each click passes the challenge entry to the handler and then sends a custom
 * notification event holding the user's current coin quantity under the key "ringos".
 */
using UnityEngine;

using System;
using BelmeZa;
using System.Collections.Generic;

public class ChallengeReceivedListItem : AbstractChallengeListItem 
{
	public UILabel m_UsernameLabel;
	public UILabel m_ExpirationLabel;
	
	public UIButton m_LaunchChallengeButton;
	public SlingoUIButton m_DeleteChallengeButton;
		
	private const string TIME_LEFT_REPLACEMENT_STRING = "[timelefttochallenge]";
	private const string TIME_LEFT_PLURAL_REPLACEMENT_STRING = "[s]";
	
	private const string TIME_LEFT_NORMAL_COLOR = "3F8F1B";
	private const string TIME_LEFT_HURRY_COLOR = "F04F4F";
	
	protected override void OnDestroy()
	{
		UnregisterEvents();
		
		m_UsernameLabel = null;
		m_ExpirationLabel = null;
		
		m_LaunchChallengeButton = null;
		m_DeleteChallengeButton = null;
		
		base.OnDestroy();
	}

	public override void OnUnPool(object a_DataModel)
	{		
        base.OnUnPool(a_DataModel);
		
		// The launch button field is typed UIButton but is cast below, so the component assigned
		// to it must be a SlingoUIButton or the cast throws.
		m_DeleteChallengeButton.SetCustomClickSoundId(ESoundId.DeleteClick);
		((SlingoUIButton)m_LaunchChallengeButton).SetCustomClickSoundId(ESoundId.ClickGo);
	}
	
	public override void OnPool()
	{
        base.OnPool();
		
		UnregisterEvents();
		// Swipe is switched off on pooling and switched back on in UpdateContent, so a recycled
		// row starts without it.
		DeactivateSwipe();
	}

	protected override void UpdateContent()
	{
		RegisterEvents();
		
		ActivateSwipe();
		
		m_UsernameLabel.text = GetUsername();
		
		UpdateTimeLeftLabel();
		
		DisplayProfile();
	}
	
	private void UpdateTimeLeftLabel()
	{
		var l_user_unique_id = GetUserUniqueId();
		
		// Without a positive user id the label text is blanked and its color keeps whatever was
		// set before.
		if(l_user_unique_id > 0)
		{
			// Remaining time is floored to whole hours. 0.9 hours gives 0, which shows the
			// under-an-hour text in the hurry color. 1.5 hours gives 1 with no plural suffix, and
			// 5.2 hours gives 5 with "s". A timeout already passed is negative and also takes the
			// hurry branch.
			TimeSpan l_time_difference = mChallengeEntry.TimeoutDate - BelmeZa.MonoSingleton<TimeModule>.Instance.ServerTime;
			var l_total_hours_left_value = Math.Floor(l_time_difference.TotalHours);
			
			string l_time_left_string;
			Color l_time_left_text_color;
			
			if(l_total_hours_left_value <= 0)
			{
				l_time_left_string = LocalizerManager.Instance.GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_LABEL_COUNTER_LESSTHAN1));
				l_time_left_text_color = ColorUtil.FromHex(TIME_LEFT_HURRY_COLOR);
			}
			else
			{
				l_time_left_string = LocalizerManager.Instance.GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_MATCH_COUNTER_TIMELEFT));
				
				l_time_left_string = l_time_left_string.Replace(TIME_LEFT_REPLACEMENT_STRING, l_total_hours_left_value.ToString());
				l_time_left_string = l_time_left_string.Replace(TIME_LEFT_PLURAL_REPLACEMENT_STRING, l_total_hours_left_value == 1 ? string.Empty : "s");
				l_time_left_text_color = ColorUtil.FromHex(TIME_LEFT_NORMAL_COLOR);
			}
			
			m_ExpirationLabel.text = l_time_left_string;
			m_ExpirationLabel.color = l_time_left_text_color;
		}
		else
		{
			m_ExpirationLabel.text = string.Empty;
		}
	}

	protected override void Localize()
	{
		UpdateTimeLeftLabel();
	}
	
	private void RegisterEvents()
	{
		UIEventListener.Get(m_LaunchChallengeButton.gameObject).onClick += OnLaunchChallengeButtonClicked;
		UIEventListener.Get(m_DeleteChallengeButton.gameObject).onClick += OnDeleteChallengeButtonClicked;
	}
	
	private void UnregisterEvents()
	{
		if(m_LaunchChallengeButton != null)
		{
			UIEventListener.Get(m_LaunchChallengeButton.gameObject).onClick -= OnLaunchChallengeButtonClicked;
		}
		
		if(m_DeleteChallengeButton != null)
		{
			UIEventListener.Get(m_DeleteChallengeButton.gameObject).onClick -= OnDeleteChallengeButtonClicked;
		}
	}
	
	private void OnLaunchChallengeButtonClicked(GameObject aGameObject)
	{ 
		mHandler.LaunchChallenge(mChallengeEntry);
		// The coin quantity is read after the handler call, so the event carries the balance as it
		// stands once that call has returned.
		var _event = new Dictionary<string, string>(){
						 {"ringos", BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity.ToString()}
						 };
		MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.RESPONDED_CHALLENGES, _event);
	}
	
	private void OnDeleteChallengeButtonClicked(GameObject aGameObject)
	{
		mHandler.DeleteChallenge(mChallengeEntry);			
		var _event = new Dictionary<string, string>(){
						 {"ringos", BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity.ToString()}
						 };
		MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.FORFEIT_CHALLENGE, _event);
	}			
}
