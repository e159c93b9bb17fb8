/*
 * Runs the account data loading steps that must finish before play, as commands on a CommandQueue.
 * StartProcess first builds the command list with DefineCommands and then starts the queue. Each
 * command subscribes to a module's completion event and starts the request. Its handler then
 * unsubscribes and calls CommandCompleted(true) to move the queue on. A failed profile, server
 * time or inventory fetch reports straight through OnProcessCompleted with that module's error
 * code, while a finished queue reports its success flag with a null code. Destroy drops listeners
 * and disposes the queue.
 */
using System;

using UnityEngine;

using Facebook.Unity;

using BelmeZa;

public class RequiredAccountDataFetcher
{
	/// <summary>
	/// Created in the constructor and set to null by Destroy; every command handler and
	/// StartProcess use it, so none may run after Destroy.
	/// </summary>
	private CommandQueue mCommandQueue;
	
	/// <summary>
	/// Receives the success flag and an error code: null when the queue itself finishes, or the
	/// failing module's enum value when a step fails.
	/// </summary>
	public event Action<bool, Enum> OnProcessCompleted;
	
	public RequiredAccountDataFetcher()
	{
		Initialize();
	}
	
	public void Destroy()
	{
		// Listeners are dropped first, so any later NotifyCompletion call reaches no one.
		OnProcessCompleted = null;
		
		mCommandQueue.OnCommandQueueCompleted -= OnCommandQueueCompleted;
		mCommandQueue.Dispose();
		mCommandQueue = null;
	}
	
	private void Initialize()
	{
		mCommandQueue = new CommandQueue();
		mCommandQueue.OnCommandQueueCompleted += OnCommandQueueCompleted;
	}
	
	/// <summary>
	/// Commands run in the order they are added. With a Facebook login that is eight commands,
	/// ending with friends and last week's leaderboard; without one it is seven, ending with random
	/// friends.
	/// </summary>
	protected virtual void DefineCommands()
	{
		mCommandQueue.AddCommand(FetchUserProfile);
		mCommandQueue.AddCommand(FetchServerTime);
		mCommandQueue.AddCommand(FetchUserInventory);
		mCommandQueue.AddCommand(InitializeInAppPurchases);
		mCommandQueue.AddCommand(PreloadPictureImages);
		mCommandQueue.AddCommand(PreloadFX);

		// The login state is read when StartProcess runs, not when the object is built.
		if (FB.IsLoggedIn)
		{
			mCommandQueue.AddCommand(FetchUserFacebookFriends);
			mCommandQueue.AddCommand(FetchLeaderboardsLastWeek);
		}
		else
			mCommandQueue.AddCommand(FetchUserRandomFriends);
	}
	
	private void FetchServerTime(Command aCommand)
	{
		TimeModule.Instance.OnServerTimeFetched += OnServerTimeFetched;
		TimeModule.Instance.FetchServerTime();
	}
	
	private void OnServerTimeFetched(ETimeErrorCode aErrorCode)
	{
		// Unsubscribing before acting keeps this handler to one call per request, so a later time
		// fetch cannot complete a queue step twice.
		TimeModule.Instance.OnServerTimeFetched -= OnServerTimeFetched;
		
		if (aErrorCode != ETimeErrorCode.Success)
		{
			// On failure the queue is not advanced; the error code goes straight to listeners as
			// the Enum argument.
			NotifyCompletion(false, aErrorCode);
		}
		else
		{
			mCommandQueue.CommandCompleted(true);
		}
	}
	
	private void FetchUserProfile(Command aCommand)
	{
		ProfileModule.Instance.OnUserProfileFetched += OnUserProfileFetched;
		ProfileModule.Instance.FetchUserProfile();
	}
	
	private void OnUserProfileFetched(EProfileErrorCode aErrorCode)
	{
		ProfileModule.Instance.OnUserProfileFetched -= OnUserProfileFetched;
		
		if (aErrorCode != EProfileErrorCode.Success)
		{
			NotifyCompletion(false, aErrorCode);
		}
		else
		{
			mCommandQueue.CommandCompleted(true);
		}
	}
	
	private void FetchUserInventory(Command aCommand)
	{
		InventoryModule.Instance.OnUserInventoryFetched += OnUserInventoryFetched;
		InventoryModule.Instance.FetchUserInventory();
	}
	
	private void OnUserInventoryFetched(EInventoryErrorCode aErrorCode)
	{
		InventoryModule.Instance.OnUserInventoryFetched -= OnUserInventoryFetched;
		
		if (aErrorCode != EInventoryErrorCode.Success)
		{
			NotifyCompletion(false, aErrorCode);
		}
		else
		{
			mCommandQueue.CommandCompleted(true);
		}
	}
	
	private void InitializeInAppPurchases(Command aCommand)
	{
		Logger.Log(ELogCategory.Loading, "Initialing In-App Purchases", ELogLevel.Info);
		
		PurchaseModule.Instance.OnInAppPurchasesInitialized += OnInAppPurchasesInitialized;
		PurchaseModule.Instance.InitializeInAppPurchases();
	}
	
	/// <summary>
	/// This event carries no error value, so the step always completes as a success.
	/// </summary>
	private void OnInAppPurchasesInitialized()
	{
		Logger.Log(ELogCategory.Loading, "In-App Purchases Initialized!", ELogLevel.Info);
		
		PurchaseModule.Instance.OnInAppPurchasesInitialized -= OnInAppPurchasesInitialized;
		mCommandQueue.CommandCompleted(true);
	}
	
	private void PreloadPictureImages(Command aCommand)
	{
		// The callback is passed directly rather than through an event, so there is nothing to
		// unsubscribe afterwards.
		ScriptableConfiguration<ProfileGameConfiguration>.Instance.PreloadProfilePictures(OnProfilePicturesPreloaded);
	}
	
	private void OnProfilePicturesPreloaded()
	{
		mCommandQueue.CommandCompleted(true);
	}
	
	private void PreloadFX(Command aCommand)
	{
		UIFXManager.Instance.Preload(OnFXPreloaded);
	}
	
	private void OnFXPreloaded()
	{
		mCommandQueue.CommandCompleted(true);
	}
	
	private void FetchUserFacebookFriends(Command aCommand)
	{
		Logger.Log(ELogCategory.Loading, "Fetching Facebook Friends", ELogLevel.Info);
		
		FriendModule.Instance.OnUserFacebookFriendsFetched += OnUserFacebookFriendsFetched;
		FriendModule.Instance.FetchUserFacebookFriends();
	}
	
	/// <summary>
	/// This handler is shared by both friend commands. Its error code is not checked, so a failed
	/// friend fetch still moves the queue on as a success.
	/// </summary>
	private void OnUserFacebookFriendsFetched(EFriendErrorCode aErrorCode)
	{
		Logger.Log(ELogCategory.Loading, "Facebook Friends Fetched!", ELogLevel.Info);
		
		FriendModule.Instance.OnUserFacebookFriendsFetched -= OnUserFacebookFriendsFetched;
		mCommandQueue.CommandCompleted(true);
	}
	
	private void FetchUserRandomFriends(Command aCommand)
	{
		Logger.Log(ELogCategory.Loading, "Fetching Facebook Friends", ELogLevel.Info);

		FriendModule.Instance.OnUserFacebookFriendsFetched += OnUserFacebookFriendsFetched;
		// Random friends report through the same Facebook-friends event and handler as a real
		// friend fetch.
		FriendModule.Instance.FetchUserRandomFriends();
	}

	private void FetchLeaderboardsLastWeek(Command aCommand)
	{
		Logger.Log(ELogCategory.Loading, "Fetching Last Week Leaderboard Friends", ELogLevel.Info);
		
		LeaderboardModule.Instance.OnLastWeekLeaderboardFetched += OnLastWeekLeaderboardsRefreshed;
		LeaderboardModule.Instance.GetLastWeekFriendLeaderboard();
	}

	/// <summary>
	/// The error code is ignored here too; the queue always continues.
	/// </summary>
	private void OnLastWeekLeaderboardsRefreshed(ELeaderboardErrorCode aErrorCode)
	{
		Logger.Log(ELogCategory.Loading, "Last week leaderboard friend Fetched!", ELogLevel.Info);
		
		LeaderboardModule.Instance.OnLastWeekLeaderboardFetched -= OnLastWeekLeaderboardsRefreshed;
		mCommandQueue.CommandCompleted(true);
	}
	
	/// <summary>
	/// Commands must be on the queue before Start. Building them here means the Facebook check
	/// reflects the login state at start time.
	/// </summary>
	public virtual void StartProcess()
	{
		DefineCommands();
		mCommandQueue.Start();
	}
	
	protected virtual void OnCommandQueueCompleted(bool aIsSuccess)
	{
		Logger.Log(ELogCategory.Loading, "All Startup Command executed. (Success: " + aIsSuccess + ")", ELogLevel.Info);
		// The queue's own end carries no module error, so the code passed is null.
		NotifyCompletion(aIsSuccess, null);
	}
	
	protected virtual void NotifyCompletion(bool aIsSuccess, Enum aErrorCode)
	{
		Logger.Log(ELogCategory.Loading, "Notifiying completion. (Success: " + aIsSuccess + ", Error Code: " + aErrorCode + ")", ELogLevel.Info);
		
		if (OnProcessCompleted != null)
			OnProcessCompleted(aIsSuccess, aErrorCode);
	}
}
