/*
 * Shows a finished challenge in a pooled list row and chooses between two child displays. A sender
 * who has not yet claimed gets the reward view with a claim button. Everyone else gets the result
 * view, which shows a win or loss and, on a loss, a rematch button. Click handlers are attached on
 * every content update and detached on pooling and destruction. Each click passes the challenge
 * entry to the handler.
 */
using UnityEngine;

using System;
using BelmeZa;

public class ChallengeCompletedListItem : AbstractChallengeListItem 
{
	public StandardMatchInformationDisplay m_StandardInformationDisplay;
	public CompletedMatchInformationDisplay m_CompletedInformationDisplay;
	
	public UIButton m_ClaimRewardsButton;
	public UIButton m_RematchChallengeButton;
	public SlingoUIButton m_DeleteHideButton;
	
	/// <summary>
	/// Tokens that GetExpirationLabelText replaces in localized strings; [s] becomes empty for a
	/// count of exactly 1 and "s" for any other count.
	/// </summary>
	private const string TIME_SINCE_EXPIRATION_REPLACEMENT_STRING = "[timesinceexpiration]";
	private const string TIME_SINCE_EXPIRATION_DAYS_REPLACEMENT_STRING = "[Days]";
	private const string TIME_SINCE_EXPIRATION_PLURAL_REPLACEMENT_STRING = "[s]";
	
	protected override void OnDestroy()
	{
		UnregisterEvents();
		
		m_StandardInformationDisplay = null;
		m_CompletedInformationDisplay = null;
		
 		m_ClaimRewardsButton = null;
 		m_RematchChallengeButton = null;
		m_DeleteHideButton = null;
		
		base.OnDestroy();	
	}
	
	/// <summary>
	/// The rematch button field is typed UIButton but is cast below, so the component assigned to
	/// it must be a SlingoUIButton or the cast throws.
	/// </summary>
	public override void OnUnPool(object a_DataModel)
	{
		base.OnUnPool(a_DataModel);
		
		m_DeleteHideButton.SetCustomClickSoundId(ESoundId.DeleteClick);
		((SlingoUIButton)m_RematchChallengeButton).SetCustomClickSoundId(ESoundId.ClickGo);
	}
	
	public override void OnPool()
	{
        base.OnPool();
		
		UnregisterEvents();
	}
	
	protected override void UpdateContent()
	{
		RegisterEvents();
		
		DisplayProfile();
		
		// Both action buttons are hidden first because pooled rows are reused; the chosen display
		// path then re-enables only the button it needs.
		m_RematchChallengeButton.gameObject.SetActive(false);
		m_ClaimRewardsButton.gameObject.SetActive(false);
		
		// Only a sender can reach the reward view; a receiver, or a sender who has already
		// claimed, always gets the closed view.
		if(mIsUserTheSender && !mChallengeEntry.SenderClaimedReward)
		{
			DisplayRewardsChallenge();
		}
		else
		{
			DisplayClosedChallenge();
		}		
	}
	
	private void DisplayClosedChallenge()
	{
		// Swipe is activated only on this path; the reward view leaves the swipe state as it was.
		ActivateSwipe();
		
		m_StandardInformationDisplay.gameObject.SetActive(false);
		m_CompletedInformationDisplay.gameObject.SetActive(true);
				
		m_CompletedInformationDisplay.UpdateExpirationLabel(GetExpirationLabelText());
		m_CompletedInformationDisplay.UpdateUsername(GetUsername());
		
		int local_user_score = mIsUserTheSender ? mChallengeEntry.SenderScore : mChallengeEntry.ReceiverScore;
		int other_user_score = mIsUserTheSender ? mChallengeEntry.ReceiverScore : mChallengeEntry.SenderScore;
		
		// A local score of zero always counts as a loss: 0 vs 0 shows a loss with a rematch
		// button, while a nonzero tie such as 50 vs 50 shows a win with no rematch.
		if(other_user_score > local_user_score || local_user_score == 0)
		{
			m_RematchChallengeButton.gameObject.SetActive(true);
			m_CompletedInformationDisplay.UpdateMatchStatusLabel(false);
		}
		else
		{
			m_CompletedInformationDisplay.UpdateMatchStatusLabel(true);
		}
						
	}
	
	private void DisplayRewardsChallenge()
	{
		m_StandardInformationDisplay.gameObject.SetActive(true);
		m_CompletedInformationDisplay.gameObject.SetActive(false);
		
		m_ClaimRewardsButton.gameObject.SetActive(true);
		
		m_StandardInformationDisplay.UpdateExpirationLabel(GetExpirationLabelText());
		m_StandardInformationDisplay.UpdateUsername(GetUsername());
	}
	
	private string GetExpirationLabelText()
	{
		string l_time_since_expiration_string;
		
		// Elapsed time since completion, measured against server time; hours are floored, so 1h59m
		// gives 1.
		TimeSpan l_time_difference = BelmeZa.MonoSingleton<TimeModule>.Instance.ServerTime - mChallengeEntry.CompletionDate;
		var l_total_hours_since_expiration_value = Math.Floor(l_time_difference.TotalHours);
		
		// Zero or negative hours covers anything under one hour, and also a completion date that
		// lies ahead of server time.
		if(l_total_hours_since_expiration_value <= 0)
		{
			l_time_since_expiration_string = LocalizerManager.Instance.GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_COUNTER_LESSTHANAGO));
		}
		else if(l_total_hours_since_expiration_value < 24)
		{
			l_time_since_expiration_string = LocalizerManager.Instance.GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_MATCH_COUNTER_EXPIRED));	
			
			l_time_since_expiration_string = l_time_since_expiration_string.Replace(TIME_SINCE_EXPIRATION_REPLACEMENT_STRING, l_total_hours_since_expiration_value.ToString());
			l_time_since_expiration_string = l_time_since_expiration_string.Replace(TIME_SINCE_EXPIRATION_PLURAL_REPLACEMENT_STRING, l_total_hours_since_expiration_value == 1 ? string.Empty : "s");
		}
		else
		{
			// From 24 hours on, whole days from TimeSpan.Days are shown: 47 hours gives 1 day with
			// no plural suffix, and 49 hours gives 2 days with "s".
			l_time_since_expiration_string = LocalizerManager.Instance.GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_COUNTER_EXPIREDDAYS));	
			
			l_time_since_expiration_string = l_time_since_expiration_string.Replace(TIME_SINCE_EXPIRATION_DAYS_REPLACEMENT_STRING, l_time_difference.Days.ToString());
			l_time_since_expiration_string = l_time_since_expiration_string.Replace(TIME_SINCE_EXPIRATION_PLURAL_REPLACEMENT_STRING, l_time_difference.Days == 1 ? string.Empty : "s");
		}
		
		return l_time_since_expiration_string;
	}
	
	/// <summary>
	/// Recomputes the text and writes it to both displays whichever one is active, then has the
	/// result view redraw its win or loss label from its stored outcome.
	/// </summary>
	protected override void Localize()
	{
		var l_localized_expiration_text = GetExpirationLabelText();
		
		m_StandardInformationDisplay.UpdateExpirationLabel(l_localized_expiration_text);
		m_CompletedInformationDisplay.UpdateExpirationLabel(l_localized_expiration_text);
		
		m_CompletedInformationDisplay.Localize();
	}
	
	private void RegisterEvents()
	{
		UIEventListener.Get(m_ClaimRewardsButton.gameObject).onClick += OnClaimRewardsButtonClicked;
		UIEventListener.Get(m_RematchChallengeButton.gameObject).onClick += OnRematchChallengeButtonClicked;
		UIEventListener.Get(m_DeleteHideButton.gameObject).onClick += OnDeleteHideButtonClicked;
	}
	
	private void UnregisterEvents()
	{
		// The null checks let this run from OnDestroy, where Unity may already have destroyed the
		// buttons, as well as from OnPool.
		if(m_ClaimRewardsButton != null)
		{
			UIEventListener.Get(m_ClaimRewardsButton.gameObject).onClick -= OnClaimRewardsButtonClicked;
		}
		
		if(m_RematchChallengeButton != null)
		{
			UIEventListener.Get(m_RematchChallengeButton.gameObject).onClick -= OnRematchChallengeButtonClicked;
		}
		
		if(m_DeleteHideButton != null)
		{
			UIEventListener.Get(m_DeleteHideButton.gameObject).onClick -= OnDeleteHideButtonClicked;
		}
	}
	
	private void OnClaimRewardsButtonClicked(GameObject aGameObject)
	{
		mHandler.ClaimChallengeRewards(mChallengeEntry);
	}
	
	private void OnRematchChallengeButtonClicked(GameObject aGameObject)
	{
		mHandler.SendRematchChallenge(mChallengeEntry);
	}
	
	private void OnDeleteHideButtonClicked(GameObject aGameObject)
	{
		mHandler.DeleteChallenge(mChallengeEntry);
	}			
}
