/*
 * Fills the weekly stats popup when it starts: the player's profile icon and name, games won and
 * win rate, score, ranking and play totals, the favourite power-up name, and the best and worst
 * rival panels. Localize sets the fixed captions, and the Continue button's click is hooked to the
 * controller while events are registered.
 */
using UnityEngine;
using System;
using BelmeZa;

[ RequireComponent( typeof( WeeklyStatsPopupController ) ) ]
public class WeeklyStatsPopupView : PopupSlideView
{
	public UILabel 									m_Title;
	public ProfileIcon								m_PlayerProfile;
	public UILabel									m_PlayerName;
	public UILabel									m_GamesWonField;
	public UILabel									m_WinRateField;
	public UILabel 									m_HighestScoreLabel;
	public UILabel 									m_HighestScoreField;
	public UILabel 									m_RankingLabel;
	public UILabel 									m_RankingField;
	public UILabel 									m_TotalSlingosLabel;
	public UILabel 									m_TotalSlingosField;
	public UILabel 									m_QuadSlingosLabel;
	public UILabel 									m_QuadSlingosField;
	public UILabel 									m_TotalBlastTilesLabel;
	public UILabel 									m_TotalBlastTilesField;
	public UILabel 									m_TotalBlastChainsLabel;
	public UILabel 									m_TotalBlastChainsField;
	public UILabel 									m_FavouritePowerupLabel;
	public UILabel 									m_FavouritePowerupField;
	public GameObject								m_ProfileContainers;
	public RivalView								m_BestMatch;
	public RivalView								m_WorstMatch;
	public LabelButton								m_ContinueButton;

	public WeeklyStatsPopupView() : base()
    {
    }
	
	protected override void Destroy()
    {
    }
	
    protected override void OnStart()
    {
		DisplayPopup();
    }
	
	/// Getter for the controller
    private WeeklyStatsPopupController TypedController
    {
        get { return mController as WeeklyStatsPopupController; }
    }
	
    protected override void Localize()
    {
		m_Title.text				= EPopupStringId.GetString( EPopupStringId.POPUP_STATS_TITLE );
		m_HighestScoreLabel.text 	= EPopupStringId.GetString( EPopupStringId.POPUP_HIGHEST_SCORE );
		m_RankingLabel.text 		= EPopupStringId.GetString( EPopupStringId.POPUP_RANKING );
		m_TotalSlingosLabel.text 	= EPopupStringId.GetString( EPopupStringId.POPUP_TOTAL_SLINGOS );
		m_QuadSlingosLabel.text 	= EPopupStringId.GetString( EPopupStringId.POPUP_QUAD_SLINGOS );
		m_TotalBlastTilesLabel.text = EPopupStringId.GetString( EPopupStringId.POPUP_BLAST_TILES );
		m_TotalBlastChainsLabel.text= EPopupStringId.GetString( EPopupStringId.POPUP_BLAST_CHAINS );
		m_FavouritePowerupLabel.text= EPopupStringId.GetString( EPopupStringId.POPUP_FAVOURITE_POWERUP );
		m_BestMatch.m_MatchLabel.text	= EPopupStringId.GetString( EPopupStringId.POPUP_BEST_MATCH );
		m_WorstMatch.m_MatchLabel.text	= EPopupStringId.GetString( EPopupStringId.POPUP_WORST_MATCH );
		m_ContinueButton.Label.text		= EGeneralStringId.GetString( EGeneralStringId.GENERAL_CONTINUE );
	}
	
	private void DisplayPopup()
	{
		// The controller's popup data must be WeeklyStatsPopupData; the as-cast yields null
		// otherwise.
		WeeklyStatsPopupData popupData				= mController.PopupData as WeeklyStatsPopupData;
		
		// The level shown on the profile icon comes from the user's total experience.
		int experience								= MonoSingleton< InventoryModule >.Instance.UserExperience.Quantity;
		int level									= MonoSingleton< InventoryModule >.Instance.GetLevelFromExperience( experience );
		// Facebook users get their Facebook profile; others get their account id, user name and
		// experience.
		if( MonoSingleton< FacebookModule >.Instance.IsLoggedAsFacebookUser == true )
		{
            FacebookPlayer facebookPlayer 			= MonoSingleton< FacebookModule >.Instance.User;
			m_PlayerProfile.SetData( facebookPlayer, level, false );
		}
		else
		{
			m_PlayerProfile.SetData( MonoSingleton< AuthenticationModule >.Instance.UserDatabaseId, level,
				                     MonoSingleton< ProfileModule >.Instance.UserName, experience, false );
		}
		
		m_PlayerName.text						= popupData.PlayerName;
		m_GamesWonField.text 					= EPopupStringId.GetString( EPopupStringId.POPUP_GAMES_WON );
		// Appends wins over games played, e.g. " 3/5" after the caption.
		m_GamesWonField.text 					+= " " + LocalizationUtil.Format( popupData.GamesWon ) + "/" + LocalizationUtil.Format( popupData.GamesPlayed );
		
		// Both counts must be non-zero, which also avoids dividing by zero; otherwise the caption
		// ends in " 0%".
		if( popupData.GamesPlayed != 0 && popupData.GamesWon != 0 )
		{
			m_WinRateField.text					= EPopupStringId.GetString( EPopupStringId.POPUP_WIN_RATE );
			// The ratio is computed in float before scaling: 3 wins in 4 games gives 0.75 * 100 =
			// 75, then formatted with a second argument of 0.
			m_WinRateField.text					+= " " + LocalizationUtil.Format( popupData.GamesWon / ( float ) popupData.GamesPlayed * 100.0f, 0 ) + "%";
		}
		else
		{
			m_WinRateField.text					= EPopupStringId.GetString( EPopupStringId.POPUP_WIN_RATE ) + " 0%";
		}
		
		m_HighestScoreField.text				= LocalizationUtil.Format( popupData.HighScore );
		// The stored ranking is shown plus one, so 0 displays as 1; a null ranking stays null
		// after the addition and Convert.ToInt64 turns it into 0.
		m_RankingField.text						= LocalizationUtil.Format( Convert.ToInt64( popupData.HighScoreRanking + 1 ) );
		m_TotalSlingosField.text				= LocalizationUtil.Format( popupData.TotalSlingos );
		m_QuadSlingosField.text					= LocalizationUtil.Format( popupData.TotalQuadSlingos );
		m_TotalBlastTilesField.text				= LocalizationUtil.Format( popupData.TotalBlastTiles );
		m_TotalBlastChainsField.text			= LocalizationUtil.Format( popupData.TotalBlastChains );
		// Only the item id is stored, so the name is looked up here.
		m_FavouritePowerupField.text			= Assets.Scripts.Util.Powerup.PowerupUtil.GetPowerupName( popupData.FavouritePupItemId );
		
		// Best Match
		RivalData match 						= popupData.BestMatch;
		if( match != null )
		{
			m_BestMatch.m_OpponentName.text 	= popupData.BestMatch.FirstName + " " + popupData.BestMatch.LastName;
			
			// Rivals with a Facebook id are cached as Facebook players and shown with that
			// profile; others use their user id and a formatted name.
			if( !string.IsNullOrEmpty( match.FacebookId ) )
			{
				FacebookPlayer player			= MonoSingleton< FacebookModule >.Instance.CacheFacebookPlayer( match.FacebookId, match.FirstName, match.LastName );
		        m_BestMatch.m_OpponentProfileIcon.SetData( player, MonoSingleton< InventoryModule >.Instance.GetLevelFromExperience( match.Experience ), false );
			}
			else
			{
				string formattedUsername		= UsernameUtil.FormatUsername( match.FirstName, match.LastName );
				// The non-Facebook icon gets the rival's user id, computed level, formatted name
				// and raw experience.
				m_BestMatch.m_OpponentProfileIcon.SetData( match.UserId, MonoSingleton< InventoryModule >.Instance.GetLevelFromExperience( match.Experience ),
				                                            formattedUsername, match.Experience, false );
			}
		}
		else
		{
			// A missing rival hides the shared m_ProfileContainers object; the worst-match check
			// below does the same.
			m_ProfileContainers.SetActive(false);
		}
		
		// Worst Match
		match 									= popupData.WorstMatch;
		// Same steps as the best match, using the worst rival's panel.
		if( match != null )
		{
			m_WorstMatch.m_OpponentName.text 	= popupData.WorstMatch.FirstName + " " + popupData.WorstMatch.LastName;
			
			if( !string.IsNullOrEmpty( match.FacebookId ) )
			{
				FacebookPlayer player			= MonoSingleton< FacebookModule >.Instance.CacheFacebookPlayer( match.FacebookId, match.FirstName, match.LastName );
		        m_WorstMatch.m_OpponentProfileIcon.SetData( player, MonoSingleton< InventoryModule >.Instance.GetLevelFromExperience( match.Experience ), false );
			}
			else
			{
				string formattedUsername		= UsernameUtil.FormatUsername( match.FirstName, match.LastName );
				m_WorstMatch.m_OpponentProfileIcon.SetData( match.UserId, MonoSingleton< InventoryModule >.Instance.GetLevelFromExperience( match.Experience ),
				                                            formattedUsername, match.Experience, false );
			}
		}
		else
		{
			m_ProfileContainers.SetActive(false);
		}
	}
	
    protected override void RegisterEvents()
    {
		// The same controller method is removed in UnregisterEvents, so the pair must stay
		// matched.
		UIEventListener.Get( m_ContinueButton.gameObject ).onClick += TypedController.OnContinueButtonClicked;
	}
	
    protected override void UnregisterEvents()
    {
		UIEventListener.Get( m_ContinueButton.gameObject ).onClick -= TypedController.OnContinueButtonClicked;
    }
}
