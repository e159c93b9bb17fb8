/*
 * Sends business-intelligence events to an analytics plugin and adds three layers of context to
 * each event's own data. Persistent values last for the session, account values are set on a
 * successful connection and cleared on sign-out, and renewable values are rebuilt from the
 * inventory, profile and leaderboard modules before every event. LogEvent is the funnel for its
 * overloads and for the ringo-spend, inventory and session helpers. The ringo-added and power-up
 * helpers call LogEvent on AdModule.Instance.PellaNoBI instead. Awake must run before any event is
 * logged, because it creates the context maps and finds the plugin.
 */
#define LOG_ALL
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.slingo.templates;
using BelmeZa;
using Debug = BelmeZa.Debug;

/// <summary>
/// Wrapper for actual PellaNo analytics plugin class.
/// 
/// Handles loging of PellaNo BI events with it's current context values.
/// Builds and stores context variables.
/// 
/// </summary>
public class VELNOROHandler : UnityBehaviour {

	/// <summary>
	/// Clears and returns the one static map, so every caller gets the same instance. Its contents
	/// stay valid only until the next call, and helpers fetch it, fill it and pass it straight to
	/// LogEvent.
	/// </summary>
	public static Dictionary<string,object> GetSharedExtensionData(){
		mSharedExtensionDataMap.Clear();
		return mSharedExtensionDataMap;
	}

	/// <summary>
	/// Static, so it is shared by every instance of the handler.
	/// </summary>
	private static Dictionary<string,object> mSharedExtensionDataMap = new Dictionary<string,object>();

	/// <summary>
	/// When true, LogEvent writes the event name, its parameters and every entry of each context
	/// map to the debug log before sending.
	/// </summary>
	public bool 				m_AddVerbose				= false;

	/// <summary>
	/// Placeholder used for the social id when the user is not logged in through Facebook, and as
	/// the third parameter of session-end events.
	/// </summary>
	public const string			NO_DATA_STRING				= "-";

	/// <summary>
	/// These keys become field names in the extension data sent with events; the renewable and
	/// account maps use them.
	/// </summary>
	private const string		USER_LEVEL_KEY				= "level";
	private const string		USER_EXPERIENCE_KEY			= "progress";
	private const string		RINGO_BALANCE_KEY			= "ringo_balance";
	private const string		USER_ID_KEY					= "player_id";
	private const string		FACEBOOK_ID_KEY				= "social_id";
	private const string		HIGHSCORE_WEEK_KEY			= "high_score_this_week";
	private const string		HIGHSCORE_LAST_KEY			= "high_score_last_week";
	private const string		MATCHES_SENT_KEY			= "matches_sent";
	private const string		MATCHES_RECEIVED_KEY		= "matches_received";
	private const string		MATCHES_WON_KEY				= "games_won";
	private const string		MATCHES_LOST_KEY			= "games_lost";
	private const string		MATCHES_PLAYED_KEY			= "games_played";
	private const string		COUNTRY_RANK_KEY			= "country_rank";
	private const string		WORLD_RANK_KEY				= "world_rank";
	
	/// <summary>
	/// Starts true from the constructor until SetConfiguration copies the configured flag. When
	/// false, LogEvent returns before renewing context or sending anything.
	/// </summary>
	private bool 															mIsEnabled;

	private PellaNoBIConfig												mPellaNoBIConfiguration;

	private PellaNoAnalyticsPlugin 										mAnalyticsPlugin;

	/// <summary>
	/// Only AddPersistantContext fills the persistent map, and nothing in this class clears it, so
	/// its entries go with every event for the life of the component.
	/// </summary>
	private Dictionary<string,object> 										mPersistantExtensionDataMap;
	private Dictionary<string,object> 										mAccountExtensionDataMap;
	private Dictionary<string,object> 										mRenewableExtensionDataMap;
	/// <summary>
	/// Holds the merged data for the current event. It is cleared at the start of each LogEvent and
	/// handed to the plugin, and GetExtensionDataString reads it.
	/// </summary>
	private Dictionary<string,object> 										mCachedExtensionDataMap;	

	/// <summary>
	/// Screens with a fixed location name; GetBILocationString lowercases the enum name of any
	/// other screen.
	/// </summary>
	private Dictionary<EScreens.Game, string> 								mLocationMap;

	/// <summary>
	/// Set on a successful connection and cleared on sign-out; renewable context is only gathered
	/// while this is true.
	/// </summary>
	private bool															mIsLoggedIn;

	/// <summary>
	/// A GameObject named PellaNoAnalyticsPlugin must exist when Awake runs, or the GetComponent
	/// call fails on the null that Find returns. DontDestroyOnLoad keeps the handler and its
	/// context across scene loads.
	/// </summary>
	private void Awake() {
		DontDestroyOnLoad(this);
		mAnalyticsPlugin = GameObject.Find("PellaNoAnalyticsPlugin").GetComponent<PellaNoAnalyticsPlugin>();
		AuthenticationModule.Instance.OnConnectionComplete 			+= OnConnectionComplete;
		AuthenticationModule.Instance.OnSignOutProcessComplete 		+= OnSignOutProcessComplete;
		CreateExtensionDataMaps();
	}

	/// <summary>
	/// Runs when the component is instantiated, before Awake, so logging is enabled by default
	/// until a configuration says otherwise.
	/// </summary>
	public VELNOROHandler(){
		mIsEnabled = true;
		mLocationMap = new Dictionary<EScreens.Game, string>{
			{ EScreens.Game.MainMenuScreen, 			EGHBIString.LocationMainMenu 		},
			{ EScreens.Game.MatchScreen, 		EGHBIString.LocationMatchScreen 	},
			{ EScreens.Game.MatchSettingsScreen, 		EGHBIString.LocationMatchSettingsScreen 		},
			{ EScreens.Game.MatchResultScreen, EGHBIString.LocationResultsScreen 	},
		};
	}

	public void SetConfiguration(PellaNoBIConfig aPellaNoBIConfiguration){
		mPellaNoBIConfiguration 		= aPellaNoBIConfiguration;
		mIsEnabled 						= mPellaNoBIConfiguration.isEnabled;
	}

	public void LogEvent( string aEventName ){
		LogEvent(aEventName, null, null, null, null);
	}

	public void LogEvent( string aEventName, Dictionary<string,object> aExtensionData ){
		LogEvent(aEventName, null, null, null, aExtensionData);
	}

	/// <summary>
	/// The parameters A, B and C pass to the plugin unchanged, and the shorter overloads pass null
	/// for them and for aExtensionData.
	/// </summary>
	public void LogEvent( string aEventName, string aEventParameterA, string aEventParameterB, string aEventParameterC, Dictionary<string,object> aExtensionData ){
		if(!mIsEnabled){
			return;
		}
		// Renewing first makes level, balance and ranks reflect the state at the moment of this
		// event.
		RenewRenewableContextMap();
		mCachedExtensionDataMap.Clear();			// clear cache from previous event

		if(m_AddVerbose){
			Debug.Log("[PellaNo BI] Tracking Event: " + aEventName );
			Debug.Log("  Values: " + aEventParameterA + ", " + aEventParameterB + ", " + aEventParameterC );

			foreach( string key in mPersistantExtensionDataMap.Keys) {
				Debug.Log("  Persistant: " + key + ": " + mPersistantExtensionDataMap[key] );}
			foreach( string key in mAccountExtensionDataMap.Keys) {
				Debug.Log("  Account: " + key + ": " + mAccountExtensionDataMap[key] );}
			foreach( string key in mRenewableExtensionDataMap.Keys) {
				Debug.Log("  Renewable: " + key + ": " + mRenewableExtensionDataMap[key] );}
			if(aExtensionData != null){
				foreach( string key in aExtensionData.Keys) {
					Debug.Log("  Extension: " + key + ": " + aExtensionData[key] );}
			}
		}

		// Merged in the order persistent, account, renewable, then the caller's data.
		mCachedExtensionDataMap.AddUnique(mPersistantExtensionDataMap);
		mCachedExtensionDataMap.AddUnique(mAccountExtensionDataMap);
		mCachedExtensionDataMap.AddUnique(mRenewableExtensionDataMap);
		mCachedExtensionDataMap.AddUnique(aExtensionData);
		 
		// The log line shows the merged map as " key:value, key:value".
		Logger.Log(ELogCategory.BI, string.Format("Name: {0}, SE1: {1}, SE2: {2}, SE3: {3}, EXT: {4}", aEventName, aEventParameterA, aEventParameterB, aEventParameterC, GetExtensionDataString()));
		// The plugin receives the cached map itself, which the next LogEvent call clears and
		// refills.
		mAnalyticsPlugin.LogEvent( aEventName, aEventParameterA, aEventParameterB, aEventParameterC, mCachedExtensionDataMap);
	}

#region Context Builders

	private void CreateExtensionDataMaps(){
		mPersistantExtensionDataMap 								= new Dictionary<string, object>();
		mAccountExtensionDataMap 									= new Dictionary<string, object>();
		mRenewableExtensionDataMap 									= new Dictionary<string, object>();
		mCachedExtensionDataMap 									= new Dictionary<string, object>();
	}

	/// <summary>
	/// Persistant context will remain for entire session. Never renewed;
	/// </summary>
	/// <param name="aKey">A key.</param>
	/// <param name="aValue">A value.</param>
	private void AddPersistantContext( string aKey, object aValue ){
		// Add throws on a duplicate key, whereas AddRenewableContext overwrites through the
		// indexer.
		mPersistantExtensionDataMap.Add( aKey, aValue );
	}

	/// <summary>
	/// Renewable context will change over time, and is renewed every time an event is sent.
	/// </summary>
	/// <param name="aKey">A key.</param>
	/// <param name="aValue">A value.</param>
	private void AddRenewableContext( string aKey, object aValue ){
		mRenewableExtensionDataMap[ aKey ] = aValue;
	}

	/// <summary>
	/// Clearing first drops stale keys. After sign-out, for example, no level or rank fields
	/// remain.
	/// </summary>
	private void RenewRenewableContextMap(){
		if(mRenewableExtensionDataMap != null){
			mRenewableExtensionDataMap.Clear();
		}
		if(mIsLoggedIn){
			float tExperienceRatioUnrounded 		= InventoryModule.Instance.GetCurrentExperienceRatio();
			// Ratio 0.4567 becomes 45.67 and floors to 45, a whole percentage still stored as a
			// float.
			float tExperienceRatio					= Mathf.Floor( tExperienceRatioUnrounded * 100 ); 
			AddRenewableContext( USER_LEVEL_KEY, 			InventoryModule.Instance.GetUserLevel() );
			AddRenewableContext( USER_EXPERIENCE_KEY, 		tExperienceRatio );
			// A missing coin item is reported as a balance of 0.
			AddRenewableContext( RINGO_BALANCE_KEY, 		InventoryModule.Instance.UserCoins != null ? InventoryModule.Instance.UserCoins.Quantity : 0 );

			var tUserProfile 						= ProfileModule.Instance.UserProfile;
			// Profile and leaderboard fields are added only once those objects are loaded, so
			// early events may carry level, progress and balance alone.
			if(tUserProfile != null){
				AddRenewableContext( HIGHSCORE_WEEK_KEY, 		tUserProfile.WeeklyHighScore );	
				AddRenewableContext( HIGHSCORE_LAST_KEY, 		tUserProfile.LastWeekHighScore );	
				AddRenewableContext( MATCHES_SENT_KEY, 			tUserProfile.MatchesSent );	
				AddRenewableContext( MATCHES_RECEIVED_KEY, 		tUserProfile.MatchesReceived );	
				AddRenewableContext( MATCHES_WON_KEY, 			tUserProfile.MatchesWon );	
				AddRenewableContext( MATCHES_LOST_KEY, 			tUserProfile.MatchesLost );	
				AddRenewableContext( MATCHES_PLAYED_KEY, 		tUserProfile.MatchesPlayed );
			}
			var tWeeklyLeaderboard					= LeaderboardModule.Instance.WeeklyLeaderboard;
			if(tWeeklyLeaderboard != null){
				AddRenewableContext( COUNTRY_RANK_KEY, 			tWeeklyLeaderboard.UserCountryRank );	
				AddRenewableContext( WORLD_RANK_KEY, 			tWeeklyLeaderboard.UserWorldRank );	
			}
		}
	}
#endregion

#region Debug Helpers

	/// <summary>
	/// Each entry adds " key:value," and the trailing comma is trimmed. For {a:1, b:2} this gives "
	/// a:1, b:2", and an empty map gives an empty string.
	/// </summary>
	private string GetExtensionDataString(){
		string tResult				= string.Empty;
		foreach(var tKey in mCachedExtensionDataMap){
			tResult 				+= string.Format(" {0}:{1}," , tKey.Key, tKey.Value );
		}
		tResult 					= tResult.TrimEnd( new char[]{','} );
		return tResult;
	}
#endregion

#region Account Events

	/// <summary>
	/// On success it sets the logged-in flag and writes the user id and social id, overwriting
	/// values from an earlier connection. Any other code leaves state unchanged.
	/// </summary>
	private void OnConnectionComplete( EConnectionErrorCode aErrorCode ){
		if(aErrorCode == EConnectionErrorCode.Success){
			mIsLoggedIn					= true;

			// ADD ACCOUNT CONTENT
			if(!mAccountExtensionDataMap.ContainsKey( USER_ID_KEY )){
				mAccountExtensionDataMap.Add(USER_ID_KEY, AuthenticationModule.Instance.UserDatabaseId);	
			}else{
				mAccountExtensionDataMap[USER_ID_KEY]					= AuthenticationModule.Instance.UserDatabaseId;
			}

			string tFacebookId			= FacebookModule.Instance.IsLoggedAsFacebookUser ? FacebookModule.Instance.UserFacebookId : NO_DATA_STRING;
			
			if(!mAccountExtensionDataMap.ContainsKey(FACEBOOK_ID_KEY)){
				mAccountExtensionDataMap.Add(FACEBOOK_ID_KEY, tFacebookId);	
			}else{
				mAccountExtensionDataMap[FACEBOOK_ID_KEY]				= tFacebookId;
			}
		}
	}

	/// <summary>
	/// Only account data is dropped; persistent entries remain.
	/// </summary>
	private void OnSignOutProcessComplete(){
		mAccountExtensionDataMap.Clear();
		mIsLoggedIn					= false;
	}
#endregion

#region Game Events

	/// <summary>
	/// Treats the current coin quantity as the balance before the spend. With a balance of 50 and a
	/// spend of 80, after_balance is clamped to 0.
	/// </summary>
	public void LogSpentRingos(string aSource, string aCurrency, int aQuantity, string aLocation, string aName ){
		int tPrevBalance			= InventoryModule.Instance.UserCoins.Quantity;
		int tNewBalance				= tPrevBalance - aQuantity;
		if(tNewBalance < 0){
			tNewBalance				= 0;
		}
		var tMap					= GetSharedExtensionData();
		tMap.Add("round_id", MatchLauncher.CurrentMatchId.ToString());
		tMap.Add("currency_name", 	aCurrency);
		// Quantity is stored as a string here, while the balances are ints.
		tMap.Add("quantity",		aQuantity.ToString() );
		tMap.Add("before_balance",	tPrevBalance );
		tMap.Add("after_balance",	tNewBalance );
		tMap.Add("entitlement_name",aName );
		tMap.Add("location", 		aLocation);
		LogEvent(EGHBIEvent.CurrencySpend, aSource, aCurrency, aQuantity.ToString(), tMap );
	}

	/// <summary>
	/// The location is read once, and then one CurrencyAdd event is logged per ringo item in the
	/// list.
	/// </summary>
	public void LogAddedInventory(List<InventoryItem> aInventoryItemList, string aSource){
		string tLocation 			= GetBILocationString();
		if(aInventoryItemList != null){
			foreach(var tInventoryItem in aInventoryItemList){
				if(tInventoryItem != null && tInventoryItem.ItemTemplateId == EItemTemplateId.RINGO){

					// Called once the ringos are in the inventory: the balance is the one after.
					int tNewBalance			= InventoryModule.Instance.UserCoins != null ? InventoryModule.Instance.UserCoins.Quantity : 0;
					// With a balance of 120 after a 30-ringo grant, before_balance is 90. It is
					// clamped at 0.
					int tPrevBalance		= tNewBalance - tInventoryItem.Quantity;
					if(tPrevBalance < 0){
						tPrevBalance		= 0;
					}
					// Refetching clears the previous item's entries, which LogEvent has already
					// merged and sent.
					var tMap					= GetSharedExtensionData();
					tMap.Add("round_id", MatchLauncher.CurrentMatchId.ToString());
					tMap.Add("currency_name", 	EGHBIString.CurrencyRingos );
					tMap.Add("quantity",		tInventoryItem.Quantity.ToString() );
					tMap.Add("before_balance",	tPrevBalance );
					tMap.Add("after_balance",	tNewBalance );
					tMap.Add("location", 		tLocation);
					tMap.Add("source", 			aSource);
					LogEvent(EGHBIEvent.CurrencyAdd, aSource, EGHBIString.CurrencyRingos, tInventoryItem.Quantity.ToString(), tMap );
				}
			}
		}
	}

	/// <summary>
	/// Converts to EPowerUpType by numeric value, so currency_name is the EPowerUpType name with
	/// that value.
	/// </summary>
	public void LogRingosAdded( EItemTemplateId rewardItemTemplate, int quantity, string source ){
		LogRingosAdded( (EPowerUpType) rewardItemTemplate, quantity, source );
	}

	public void LogRingosAdded( EPowerUpType rewardItemTemplate, int quantity, string source ){
		Dictionary<string, object> pellaNoExtensionData = GetSharedExtensionData();
		pellaNoExtensionData.Add( "source", source );
		pellaNoExtensionData.Add( "currency_name", rewardItemTemplate.ToString() );
		pellaNoExtensionData.Add( "quantity", quantity );
		// Unlike LogAddedInventory, before_balance is not clamped and quantity is stored as an
		// int.
		pellaNoExtensionData.Add( "before_balance", InventoryModule.Instance.UserCoins.Quantity - quantity );
		pellaNoExtensionData.Add( "after_balance", InventoryModule.Instance.UserCoins.Quantity );
		
		// Goes through AdModule.Instance.PellaNoBI, so that handler's enabled flag and context
		// apply.
		AdModule.Instance.PellaNoBI.LogEvent( EGHBIEvent.CurrencyAdd, source, rewardItemTemplate.ToString(), quantity.ToString(), pellaNoExtensionData );	
	}

	/// <summary>
	/// Converts by numeric value, as LogRingosAdded does.
	/// </summary>
	public void LogPowerUpAdded( EItemTemplateId rewardItemTemplate, int quantity, string source ){
		LogPowerUpAdded( (EPowerUpType) rewardItemTemplate, quantity, source );
	}

	public void LogPowerUpAdded( EPowerUpType rewardItemTemplate, int quantity, string source ){
		Dictionary<string, object> pellaNoExtensionData = GetSharedExtensionData();
		pellaNoExtensionData.Add( "source", source );
		pellaNoExtensionData.Add( "powerup_name", rewardItemTemplate.ToString() );
		pellaNoExtensionData.Add( "quantity", quantity );
		
		AdModule.Instance.PellaNoBI.LogEvent( EGHBIEvent.PowerUpAdded, source, rewardItemTemplate.ToString(), quantity.ToString(), pellaNoExtensionData );
	}

	/// <summary>
	/// The exit type and length appear both as event parameters and as extension fields.
	/// </summary>
	public void LogSessionEnd(string aSource, int aSessionLength){
		var tMap					= GetSharedExtensionData();
		tMap.Add("exit_type", 	aSource );
		tMap.Add("length",		aSessionLength );
		tMap.Add("round_id",	MatchLauncher.CurrentMatchId.ToString() );
		LogEvent(EGHBIEvent.SessionEnd, aSource, aSessionLength.ToString(), NO_DATA_STRING, tMap );
	}

	/// <summary>
	/// A mapped screen returns its fixed name; any other screen returns its enum name in lowercase.
	/// </summary>
	private string GetBILocationString(){
		var tResult 				= string.Empty;
		if(mLocationMap.ContainsKey( SlingoScreenManager.Instance.CurrentGameScreen)){
			tResult 				= mLocationMap[SlingoScreenManager.Instance.CurrentGameScreen];
		}else{
			tResult 				= SlingoScreenManager.Instance.CurrentGameScreen.ToString().ToLower();
		}
		return tResult;
	}

#endregion
}
