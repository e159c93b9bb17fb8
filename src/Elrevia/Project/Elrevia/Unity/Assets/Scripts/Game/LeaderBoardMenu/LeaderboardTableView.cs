/*
 * Fills a seven-row leaderboard table for one scope (friends, region, country or world), chosen
 * through mType before start-up. Start-up collects the row screens in display order and hides both
 * the content and the waiting indicator. Once the model is ready, the view builds the scope title
 * and back-button HUD, then either shows an error popup or fills the rows and reveals the content.
 * Each fill reads the matching list from the shared LeaderboardModel, writes the player-count
 * label, and gives each row index either a real entry or a default placeholder. Model updates
 * refill the rows without rebuilding the title.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization;
using allalor.localization.driver;

public class LeaderboardTableView : SlideInContentView 
{	
	/// <summary>
	/// Tokens replaced inside localized templates: the player count in the players label, and the
	/// region or country name in the scope titles.
	/// </summary>
	private const string NUM_PLAYER_REPLACEMENT_STRING = "[numplayersww]";
	private const string REGION_REPLACEMENT_STRING = "[USA State]";
	private const string COUNTRY_REPLACEMENT_STRING = "[Country]";

	public UIWidget m_ContentContainer;
	/// <summary>
	/// Shown only when the slide-in tween finishes while the content is still hidden; OnModelReady
	/// hides it again.
	/// </summary>
	public UIWidget m_RingoWaiter;

	public UILabel m_YourLeaderboardLabel;
	public UILabel m_NumberPlayersLabel;
	
	/// <summary>
	/// Row screens assigned in the inspector. OnStart puts them into m_LeaderboardEntryList, so
	/// list indices 0 to 6 follow this declaration order.
	/// </summary>
	public LeaderboardEntryScreen m_First;
	public LeaderboardEntryScreen m_Second;
	public LeaderboardEntryScreen m_Third;
	public LeaderboardEntryScreen m_PlusOne;
	public LeaderboardEntryScreen m_My;
	public LeaderboardEntryScreen m_MinusOne;
	public LeaderboardEntryScreen m_MinusTwo;

	/// <summary>
	/// Players-label template cached by Localize. Each fill writes a replaced copy to the label, so
	/// the token survives for the next refill.
	/// </summary>
	private string m_nbPlayerText;
	
	private List<LeaderboardEntryScreen> m_LeaderboardEntryList = new List<LeaderboardEntryScreen>();

	private LeaderboardModel mModel;

	/// <summary>
	/// Set by the controller from the slide-in data before base start-up; it selects both the title
	/// and the list that UpdateLeaderboard reads.
	/// </summary>
	public LeaderboardTableSlideInData.LeaderboardType mType;

	private string mHudTitle;

	/// <summary>
	/// Empties the row list built in OnStart; the row screens themselves are not destroyed here.
	/// </summary>
	protected override void Destroy()
    {
		m_LeaderboardEntryList.Clear();
	}
    
    protected override void OnStart()
    {
		// Order matters: the fill loops pass the list index as the row position. An entry uses it
		// to choose a placeholder rank (indices 0 to 2) and to hand a user row over to its
		// your-position panel (indices 4 to 6).
		m_LeaderboardEntryList.Add(m_First);
		m_LeaderboardEntryList.Add(m_Second);
		m_LeaderboardEntryList.Add(m_Third);
		m_LeaderboardEntryList.Add(m_PlusOne);
		m_LeaderboardEntryList.Add(m_My);
		m_LeaderboardEntryList.Add(m_MinusOne);
		m_LeaderboardEntryList.Add(m_MinusTwo);
		
		// Both start hidden. OnModelReady shows the content on success, and OnSlideInTweenComplete
		// shows the waiter if data is still pending.
		m_ContentContainer.gameObject.SetActive(false);
		m_RingoWaiter.gameObject.SetActive(false);
	}
	
	private LeaderboardTableController TypedController
    {
        get { return mController as LeaderboardTableController; }
    }
	
	protected override void Localize()
    {
		m_YourLeaderboardLabel.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_LEADERBOARD);
		// Kept as a template because the count is only known after the model loads.
		m_nbPlayerText = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_PLAYERS);
	}
	
	public override void OnModelInitialized(BaseModel aModel)
    {
		mModel = aModel as LeaderboardModel;
	}
	
	public override void OnModelReady(BaseModel aModel)
    {
		// Hide ringo waiter.
		m_RingoWaiter.gameObject.SetActive(false);
		
			// Set title and back button
			switch (mType) 
			{
			case LeaderboardTableSlideInData.LeaderboardType.Friend :
				mHudTitle = ELeaderboardStringId.GetString (ELeaderboardStringId.LEADERBOARD_TITLE_FRIENDS);
				break;
			case LeaderboardTableSlideInData.LeaderboardType.Region :
				// The region title holds a token that is replaced by the region's name. The French
				// name is used only when the active language is exactly "fr"; any other language
				// gets the English name.
				mHudTitle = ELeaderboardStringId.GetString (ELeaderboardStringId.LEADERBOARD_TITLE_REGION);
				
				// Localization manageement.
				string region = (LocalizerManager.Instance.Language == "fr") ? ERegion.GetRegionFrench(mModel.WeeklyLeaderboard.Region) : ERegion.GetRegionEnglish(mModel.WeeklyLeaderboard.Region);
				mHudTitle = mHudTitle.Replace(REGION_REPLACEMENT_STRING, region);
				break;
			case LeaderboardTableSlideInData.LeaderboardType.Country :
				// Same token scheme as the region title, filled with the French or English country
				// name.
				mHudTitle = ELeaderboardStringId.GetString (ELeaderboardStringId.LEADERBOARD_TITLE_COUNTRY);
				
				// Localization manageement.
				string country = (LocalizerManager.Instance.Language == "fr") ? ECountry.GetCountryFrench(mModel.WeeklyLeaderboard.Country) : ECountry.GetCountryEnglish(mModel.WeeklyLeaderboard.Country);
				mHudTitle = mHudTitle.Replace(COUNTRY_REPLACEMENT_STRING, country);
				break;
			case LeaderboardTableSlideInData.LeaderboardType.World :
				mHudTitle = ELeaderboardStringId.GetString (ELeaderboardStringId.LEADERBOARD_TITLE_WORLD);
				break;
			}
			// The HUD is built on every ready call, success or failure, so it exists before any
			// error popup appears.
			InstantiateDefaultHUD(TypedController.OnBackButtonClicked, mHudTitle);
		
		// Any load status other than Success ends in the error popup. Closing it goes to the main
		// menu through OnErrorPopupClosed, and the content container stays hidden.
		if (mModel.LeaderboardLoadStatus != ELeaderboardErrorCode.Success)
		{
			GenericMessagePopupData popupData = new GenericMessagePopupData();
			popupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
			popupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
			popupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
			popupData.PopupClosedCallback = this.OnErrorPopupClosed;
			BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
		}
		else
		{
			// Getting list from model.
			UpdateLeaderboard();

			// Activated after the rows are filled; once it is active, a later
			// OnSlideInTweenComplete no longer shows the waiter.
			m_ContentContainer.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Refills the rows only; the title and HUD built in OnModelReady are left as they are.
	/// </summary>
	public override void OnModelUpdated(BaseModel aModel)
    {
		UpdateLeaderboard();
	}
	
	protected override void OnSlideInTweenComplete()
    {
		// An inactive container means no successful OnModelReady yet, whether loading is still
		// running or has failed, so the waiting indicator is shown.
		if (!m_ContentContainer.gameObject.activeSelf)
		{
			m_RingoWaiter.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// The boolean results of the fill methods are ignored. A scope whose model data is null leaves
	/// the rows and the player count unchanged.
	/// </summary>
	private void UpdateLeaderboard()
	{
		switch (mType) 
		{
		case LeaderboardTableSlideInData.LeaderboardType.Friend :
			UpdateLeaderboardFriendList();
			break;
		case LeaderboardTableSlideInData.LeaderboardType.Region :
			UpdateLeaderboardRegionList();
			break;
		case LeaderboardTableSlideInData.LeaderboardType.Country :
			UpdateLeaderboardCountryList();
			break;
		case LeaderboardTableSlideInData.LeaderboardType.World :
			UpdateLeaderboardWorldList();
			break;
		}
	}
	
	/// <summary>
	/// Every popup result leads back to the main menu.
	/// </summary>
	private void OnErrorPopupClosed(EPopupResult result)
	{
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
	}

	/// <summary>
	/// Returns false without touching the UI when the friends leaderboard or its complete list is
	/// null. The player count comes from the complete list, while the rows come from
	/// FriendLeaderboardTopList. For example, 25 friends show a count of 25, but only the first
	/// seven top-list entries get rows.
	/// </summary>
	private bool UpdateLeaderboardFriendList()
	{
		// Check if model is valid.
		if (mModel.FriendsLeaderboard != null && mModel.FriendsLeaderboard.FriendLeaderboardCompleteEntryList != null) 
		{
			// Settings number of players.
			string formattedNumPlayers = LocalizationUtil.Format(mModel.FriendsLeaderboard.FriendLeaderboardCompleteEntryList.Count);
			m_NumberPlayersLabel.text = m_nbPlayerText.Replace(NUM_PLAYER_REPLACEMENT_STRING, formattedNumPlayers);
			
			// Getting leaderboard friends.
			List<FriendLeaderboardEntry> friendLeaderboardList = mModel.FriendsLeaderboard.FriendLeaderboardTopList;
			int count = friendLeaderboardList.Count;
			// Getting current friend list.
			List<FriendData> friendList = mModel.FriendDataList;
			// Always seven rows, matching m_LeaderboardEntryList. With count 4, rows 0 to 3 get
			// entries and rows 4 to 6 get DisplayDefault, which blanks their rank and hides their
			// picture because their index is 3 or more.
			for (int i = 0; i < 7; i++)
			{
				if (i < count)
				{
					// Getting current entry.
					FriendLeaderboardEntry entry = friendLeaderboardList[i];
					
					// Getting information.
					string fbUser = entry.FacebookId;
					int score = entry.Score;
                    // Precondition: every top-list FacebookId exists in FriendDataList. Otherwise
                    // FindIndex returns -1 and the list indexer throws
                    // ArgumentOutOfRangeException.
                    FriendData friendData = friendList[friendList.FindIndex(x => x.FacebookId == fbUser)];
					string level = LevelUtil.FormatUserLevelFromExperience(friendData.Experience);
					// Model ranks are zero-based: Rank 0 is shown as 1.
					int rank = entry.Rank + 1;
					// The user is recognised by comparing zero-based ranks, so UserRank 5 flags
					// the entry whose Rank is 5. Because i is passed as the position, a flagged
					// user on rows 0 to 3 gets the highlight glow. On rows 4 to 6, the row hides
					// itself and shows its your-position panel instead.
					bool isUser = (entry.Rank == mModel.FriendsLeaderboard.UserRank);

					// Displaying.
					m_LeaderboardEntryList[i].DisplayFacebook(fbUser, rank, i, level, score, isUser);
				}
				else
				{
					// Displaying default screen if the entry doesn't exist.
					m_LeaderboardEntryList[i].DisplayDefault (i);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The same seven-row fill as the friends table, but from the world list. The player count
	/// comes from worldTotal, and names come from the entry itself rather than from a Facebook
	/// lookup.
	/// </summary>
	private bool UpdateLeaderboardWorldList()
	{
		// Check if model is valid.
		if (mModel.WeeklyLeaderboard != null && mModel.WeeklyLeaderboard.WorldLeaderboardEntryList != null) 
		{
			// Settings number of players.
			string formattedNumPlayers = LocalizationUtil.Format(mModel.WeeklyLeaderboard.worldTotal);
			m_NumberPlayersLabel.text = m_nbPlayerText.Replace(NUM_PLAYER_REPLACEMENT_STRING, formattedNumPlayers);
			
			// Getting leaderboard entries.
			List<WeeklyLeaderboardEntry> leaderboardList = mModel.WeeklyLeaderboard.WorldLeaderboardEntryList;
			int count = leaderboardList.Count;
			for (int i = 0; i < 7; i++)
			{
				if (i < count)
				{
					// Getting current entry.
					WeeklyLeaderboardEntry entry = leaderboardList[i];
					
					// Getting information.
					long idUser = entry.UserId;
					// A null FacebookId becomes empty, so the profile picture never receives null.
					string fbUser = string.IsNullOrEmpty(entry.FacebookId) ? string.Empty : entry.FacebookId;
					string level = LevelUtil.FormatUserLevelFromExperience(entry.Experience);
					int rank = entry.Rank + 1;
					string name = UsernameUtil.FormatUsername(entry.FirstName, entry.LastName);
					int score = entry.Score;
					// Both sides are zero-based, so this matches the entry at the user's world
					// rank.
					bool isUser = (entry.Rank == mModel.WeeklyLeaderboard.UserWorldRank);
					
					// Displaying.
					m_LeaderboardEntryList[i].Display(fbUser, idUser, level, rank, i, name, score, isUser);
				}
				else
				{
					// Displaying default screen if the entry doesn't exist.
					m_LeaderboardEntryList[i].DisplayDefault (i);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Identical to the world fill except for the country list, the countryTotal count and
	/// UserCountryRank.
	/// </summary>
	private bool UpdateLeaderboardCountryList()
	{
		// Check if model is valid.
		if (mModel.WeeklyLeaderboard != null && mModel.WeeklyLeaderboard.CountryLeaderboardEntryList != null) 
		{
			// Settings number of players.
			string formattedNumPlayers = LocalizationUtil.Format(mModel.WeeklyLeaderboard.countryTotal);
			m_NumberPlayersLabel.text = m_nbPlayerText.Replace(NUM_PLAYER_REPLACEMENT_STRING, formattedNumPlayers);
			
			// Getting leaderboard entries.
			List<WeeklyLeaderboardEntry> leaderboardList = mModel.WeeklyLeaderboard.CountryLeaderboardEntryList;
			int count = leaderboardList.Count;
			for (int i = 0; i < 7; i++)
			{
				if (i < count)
				{
					// Getting current entry.
					WeeklyLeaderboardEntry entry = leaderboardList[i];
					
					// Getting information.
					long idUser = entry.UserId;
					string fbUser = string.IsNullOrEmpty(entry.FacebookId) ? string.Empty : entry.FacebookId;
					string level = LevelUtil.FormatUserLevelFromExperience(entry.Experience);
					int rank = entry.Rank + 1;
					string name = UsernameUtil.FormatUsername(entry.FirstName, entry.LastName);
					int score = entry.Score;
					bool isUser = (entry.Rank == mModel.WeeklyLeaderboard.UserCountryRank);
					
					// Displaying.
					m_LeaderboardEntryList[i].Display(fbUser, idUser, level, rank, i, name, score, isUser);
				}
				else
				{
					// Displaying default screen if the entry doesn't exist.
					m_LeaderboardEntryList[i].DisplayDefault (i);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Identical to the world fill except for the region list, the regionTotal count and
	/// UserRegionRank.
	/// </summary>
	private bool UpdateLeaderboardRegionList()
	{
		// Check if model is valid.
		if (mModel.WeeklyLeaderboard != null && mModel.WeeklyLeaderboard.RegionLeaderboardEntryList != null) 
		{
			// Settings number of players.
			string formattedNumPlayers = LocalizationUtil.Format(mModel.WeeklyLeaderboard.regionTotal);
			m_NumberPlayersLabel.text = m_nbPlayerText.Replace(NUM_PLAYER_REPLACEMENT_STRING, formattedNumPlayers);
			
			// Getting leaderboard entries.
			List<WeeklyLeaderboardEntry> leaderboardList = mModel.WeeklyLeaderboard.RegionLeaderboardEntryList;
			int count = leaderboardList.Count;
			for (int i = 0; i < 7; i++)
			{
				if (i < count)
				{
					// Getting current entry.
					WeeklyLeaderboardEntry entry = leaderboardList[i];
					
					// Getting information.
					long idUser = entry.UserId;
					string fbUser = string.IsNullOrEmpty(entry.FacebookId) ? string.Empty : entry.FacebookId;
					string level = LevelUtil.FormatUserLevelFromExperience(entry.Experience);
					int rank = entry.Rank + 1;
					string name = UsernameUtil.FormatUsername(entry.FirstName, entry.LastName);
					int score = entry.Score;
					bool isUser = (entry.Rank == mModel.WeeklyLeaderboard.UserRegionRank);
					
					// Displaying.
					m_LeaderboardEntryList[i].Display(fbUser, idUser, level, rank, i, name, score, isUser);
				}
				else
				{
					// Displaying default screen if the entry doesn't exist.
					m_LeaderboardEntryList[i].DisplayDefault (i);
				}
			}
			return true;
		}
		return false;
	}
}
