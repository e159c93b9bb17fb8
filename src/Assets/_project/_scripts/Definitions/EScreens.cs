/// <summary>
/// Groups screen identifiers by the layer or role they belong to, each as a byte-backed enum, and
/// adds a mapping from game screens to location strings. ToVELNOROLocation maps five game screens
/// onto four EGHBIString location values, folding both match result screens into one location. It
/// returns an empty string for any other screen, including None.
/// </summary>
public class EScreens
{
	/// <summary>
	/// Byte-backed enums keep each identifier in one byte, so a group can hold at most 256 values;
	/// None is value 0 in every group, the default for an unset field.
	/// </summary>
	public enum Background : byte
	{
		None,
		BlackBackgroundScreen,
		MainBackgroundScreen,
		MatchBackgroundScreen
	}

	public enum Game : byte
	{
		None,
		TitleScreen,
		LoadingScreen,
		TransitionScreen,
		LoginScreen,
		MainMenuScreen,
		ServerSelector,
		MatchScreen,
		ProfileScreen,
		ShopScreen,
		LobbyScreen,
		MatchSettingsScreen,
		ProgTestScreen,
		MatchResultScreen,
		MatchResultSendScreen
	}

	public enum HUD : byte
	{
		None
	}

	public enum Popup : byte
	{
		None,
		AllalorSplashScreen,
		GenericMessagePopupScreen,
		ConfirmationPopupScreen,
		ChangePasswordPopupScreen,
		RewardPopupScreen,
		PausePopupScreen,
		ShopPowerUpPopupScreen,
		ShopCurrencyPopupScreen,
		TutorialPopupScreen,
		AboutPopupScreen,
		WeeklyBlastRewardPopupScreenNew,
		WeeklyStatsPopup,
		BlockerPopupScreen,
		POPUP_CHANGE_PROFILE_PICTURE
	}

	public enum Scene : byte
	{
		None
	}

	public enum SlideInContent : byte
	{
		None,
		OptionsSlideInScreen,
		ProfileSlideInScreen,
		ProfileFacebookSlideInScreen,
		WelcomeSlideInScreen,
		HowToPlaySlideInScreen,
		CreditsSlideInScreen,
		FriendSelectionSlideInScreen,
		LeaderboardScreen,
		LeaderboardTableScreen
	}

	public enum Waiter : byte
	{
		None,
		BasicWaiter
	}
}

public static class EScreensExtensions
{
	public static string ToVELNOROLocation(this EScreens.Game aGameScreen)
	{
		switch(aGameScreen)
		{
			case EScreens.Game.MainMenuScreen:
				return EGHBIString.LocationMainMenu;
			case EScreens.Game.MatchResultScreen:
			case EScreens.Game.MatchResultSendScreen:
				return EGHBIString.LocationResultsScreen;
			case EScreens.Game.MatchScreen:
				return EGHBIString.LocationMatchScreen;
			case EScreens.Game.MatchSettingsScreen:
				return EGHBIString.LocationMatchSettingsScreen;
		}
		// Reached for every screen without a case, for example LobbyScreen, so callers get an
		// empty string, not null.
		return string.Empty;
	}
}
