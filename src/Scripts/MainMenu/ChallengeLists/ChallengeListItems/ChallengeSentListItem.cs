/*
 * Shows an outgoing challenge row with the opponent's name, a countdown to its timeout and a
 * forfeit button. UpdateContent attaches the forfeit click handler, OnPool and OnDestroy remove
 * it, and the click passes the challenge entry to the handler.
 */
using UnityEngine;

using System;
using BelmeZa;

public class ChallengeSentListItem : AbstractChallengeListItem 
{
	public UILabel m_UsernameLabel;
	public UILabel m_ExpirationLabel;
	
	public UIButton m_ForfeitChallengeButton;
		
	private const string TIME_LEFT_REPLACEMENT_STRING = "[timelefttochallenge]";
	private const string TIME_LEFT_PLURAL_REPLACEMENT_STRING = "[s]";
	
	private const string TIME_LEFT_NORMAL_COLOR = "3F8F1B";
	private const string TIME_LEFT_HURRY_COLOR = "F04F4F";
	
	protected override void OnDestroy()
	{
		UnregisterEvents();
		
		m_UsernameLabel = null;
		m_ExpirationLabel = null;
		
		m_ForfeitChallengeButton = null;
		
		base.OnDestroy();
	}

	public override void OnUnPool(object a_DataModel)
	{		
        base.OnUnPool(a_DataModel);
	}
	
	public override void OnPool()
	{
        base.OnPool();
		UnregisterEvents();
	}

	protected override void UpdateContent()
	{
		RegisterEvents();
		
		m_UsernameLabel.text = GetUsername();
		UpdateTimeLeftLabel();
		
		DisplayProfile();
	}
	
	private void UpdateTimeLeftLabel()
	{
		// Uses the same countdown rules as the received row but has no user id check. Hours are
		// floored, so anything under one hour or past the timeout shows the under-an-hour text in
		// the hurry color. Exactly 1 hour drops the plural suffix, and more hours use "s".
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
	
	protected override void Localize()
	{
		UpdateTimeLeftLabel();
	}
	
	private void RegisterEvents()
	{
		UIEventListener.Get(m_ForfeitChallengeButton.gameObject).onClick += OnForfeitChallengeButtonClicked;
	}
	
	private void UnregisterEvents()
	{
		// The null check lets this run from OnDestroy after Unity may have destroyed the button.
		if(m_ForfeitChallengeButton != null)
		{
			UIEventListener.Get(m_ForfeitChallengeButton.gameObject).onClick -= OnForfeitChallengeButtonClicked;
		}
	}
	
	private void OnForfeitChallengeButtonClicked(GameObject aGameObject)
	{ 	
		mHandler.ForfeitChallenge(mChallengeEntry);
	}		
}
