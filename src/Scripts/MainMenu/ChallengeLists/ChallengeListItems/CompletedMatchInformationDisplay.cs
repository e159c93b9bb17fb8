/*
 * Shows the username, expiration text and a win or loss label for a finished match. The outcome is
 * kept in mIsVictory so Localize can redraw the status label in the current language without the
 * caller passing the result again.
 */
using UnityEngine;

using BelmeZa;

public class CompletedMatchInformationDisplay : BelmeZa.UnityBehaviour
{
	public UILabel m_UsernameLabel;	
	public UILabel m_MatchStatusLabel;
	public UILabel m_ExpirationLabel;	
	
	private const string MATCH_WON_COLOR = "3F8F1B";
	private const string MATCH_LOST_COLOR = "F04F4F";
	
	/// <summary>
	/// Defaults to false, so a Localize call before the first UpdateMatchStatusLabel(bool) renders
	/// the loss text.
	/// </summary>
	private bool mIsVictory;
	
	public void UpdateUsername(string aUsername)
	{
		m_UsernameLabel.text = aUsername;
	}
	
	public void UpdateMatchStatusLabel(bool aIsVictory)
	{
		mIsVictory = aIsVictory;
		UpdateMatchStatusLabel();
	}
	
	public void UpdateExpirationLabel(string aExpirationText)
	{
		m_ExpirationLabel.text = aExpirationText;
	}
	
	public void Localize()
	{
		UpdateMatchStatusLabel();
	}
	
	private void UpdateMatchStatusLabel()
	{
		if(mIsVictory)
		{
			m_MatchStatusLabel.text = LocalizerManager.Instance.GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_MATCH_RESULT_WIN));
			m_MatchStatusLabel.color = ColorUtil.FromHex(MATCH_WON_COLOR);
		}
		else
		{
			m_MatchStatusLabel.text = LocalizerManager.Instance.GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_MATCH_RESULT_LOSS));
			m_MatchStatusLabel.color = ColorUtil.FromHex(MATCH_LOST_COLOR);
		}
	}
}
