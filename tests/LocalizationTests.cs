/*
 * Checks the game's localization against the repository's own resource files, through a GameObject
 * that carries LocalizationConfiguration and LocalizationLoader. The resource root is set before
 * the loader is added, and the language is switched through the LocalizerManager singleton. One
 * test compares strings and number, currency and rank formats in English, then in French. The
 * other checks that the strings the code fills in hold their replacement tags in both languages.
 * Each test sets English back, destroys its object and runs one frame, so the shared singleton and
 * culture are left as English for the next test.
 */
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Localization through the game's LocalizationLoader, LocalizerManager and LocalizationUtil, from Resources/Localization.
public class LocalizationTests
{
	/// <summary>
	/// CallerFilePath fills aTestFile with the caller's source path at compile time. The root
	/// becomes that file's folder, then "..", then "Resources", which GetFullPath collapses. For
	/// example, tests/LocalizationTests.cs gives the repository's Resources folder.
	/// </summary>
	public static void UseRepositoryResources([CallerFilePath] string aTestFile = "")
	{
		UnityStubs.Assets.Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(aTestFile), "..", "Resources"));
	}

	[Fact]
	public void ReadsStringsAndFormatsPerLanguage()
	{
		UseRepositoryResources();
		GameObject localization = new GameObject("Localization");
		localization.AddComponent<LocalizationConfiguration>();
		localization.AddComponent<LocalizationLoader>();

		// English is the language in use before any change.
		Assert.Equal("en", LocalizerManager.Instance.Language);
		Assert.Equal("New game", EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_BTN_NEWGAME));
		Assert.Equal("Forgot password?", EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_BTN_FORGOTPASSWORD));
		// 1234567 is grouped in threes with commas under the English culture.
		Assert.Equal("1,234,567", LocalizationUtil.Format(1234567));
		Assert.Equal("$12.50", 12.5f.FormatCurrency(2));
		Assert.Equal("22nd", LocalizationUtil.FormatRank(22));

		// As ProfileModule.ChangeUserLanguage does.
		LocalizationUtil.SetActiveCultureInfo(ELanguage.French);
		LocalizerManager.Instance.ChangeLanguage(ELanguage.French);

		// The French culture set just before this groups digits with spaces and puts the currency
		// sign after a decimal comma.
		Assert.Equal("fr", LocalizerManager.Instance.Language);
		Assert.Equal("Nouvelle partie", EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_BTN_NEWGAME));
		Assert.Equal("Mot de passe oublié ?", EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_BTN_FORGOTPASSWORD));
		Assert.Equal("1 234 567", LocalizationUtil.Format(1234567));
		Assert.Equal("12,50 $", 12.5f.FormatCurrency(2));
		Assert.Equal("22e", LocalizationUtil.FormatRank(22));

		// Both the culture and the language are set back, because LocalizerManager.Instance and
		// the active culture outlive this test.
		LocalizationUtil.SetActiveCultureInfo(ELanguage.English);
		LocalizerManager.Instance.ChangeLanguage(ELanguage.English);
		// Unity's Destroy takes effect at the end of the frame, so one frame is run before the
		// test returns.
		Object.Destroy(localization);
		Engine.Frames(1);
	}

	// Each string whose tags the code replaces (the views' and list items' replacement constants) carries them, in both languages.
	[Fact]
	public void StringsCarryTheTagsTheCodeReplaces()
	{
		UseRepositoryResources();
		GameObject localization = new GameObject("Localization");
		localization.AddComponent<LocalizationConfiguration>();
		localization.AddComponent<LocalizationLoader>();

		// Only the language is changed here, not the culture, because the strings are read as they
		// are and no numbers are formatted.
		foreach (ELanguage language in new[] { ELanguage.English, ELanguage.French })
		{
			LocalizerManager.Instance.ChangeLanguage(language);
			// The local function captures the loop's language, so a failure message names the
			// language, the string id and the full text that lacks the tag.
			void Carries(System.Func<string, string> aGetString, string aId, params string[] aTags)
			{
				foreach (string tag in aTags)
					Assert.True(aGetString(aId).Contains(tag), language + " " + aId + ": \"" + aGetString(aId) + "\" lacks " + tag);
			}
			Carries(EMainmenuStringId.GetString, EMainmenuStringId.MAINMENU_MATCH_COUNTER_TIMELEFT, "[timelefttochallenge]", "[s]");
			Carries(EMainmenuStringId.GetString, EMainmenuStringId.MAINMENU_MATCH_COUNTER_EXPIRED, "[timesinceexpiration]", "[s]");
			Carries(EMainmenuStringId.GetString, EMainmenuStringId.MAINMENU_COUNTER_EXPIREDDAYS, "[Days]", "[s]");
			Carries(EMainmenuStringId.GetString, EMainmenuStringId.MAINMENU_WORLD_DAYS_LEFT, "[timelefttillreset]");
			Carries(ELeaderboardStringId.GetString, ELeaderboardStringId.LEADERBOARD_FIELD_PLAYERS, "[numplayersww]");
			Carries(ELeaderboardStringId.GetString, ELeaderboardStringId.LEADERBOARD_TIME_COUNTER_LEFT, "[timelefttillreset]");
			Carries(ELeaderboardStringId.GetString, ELeaderboardStringId.LEADERBOARD_TITLE_REGION, "[USA State]");
			Carries(ELeaderboardStringId.GetString, ELeaderboardStringId.LEADERBOARD_TITLE_COUNTRY, "[Country]");
			Carries(ELeaderboardStringId.GetString, ELeaderboardStringId.LEADERBOARD_BTN_REGION, "[USA STATE]");
			Carries(ELeaderboardStringId.GetString, ELeaderboardStringId.LEADERBOARD_BTN_COUNTRY, "[COUNTRY]");
			Carries(EEmailsigninStringId.GetString, EEmailsigninStringId.EMAILSIGNIN_POPUP_NEWPASSWORD, "[x]");
			Carries(EEmailsigninStringId.GetString, EEmailsigninStringId.EMAILSIGNIN_ERROR_PASSWORDLENGTH, "[x]");
			Carries(EAboutStringId.GetString, EAboutStringId.ABOUT_LABEL_VERSION, "[versionnumber]");
			Carries(EFriendselectionStringId.GetString, EFriendselectionStringId.FRIENDSELECTION_LABEL_LASTPLAYEDHOURS, "[hours]", "[s]");
			Carries(EFriendselectionStringId.GetString, EFriendselectionStringId.FRIENDSELECTION_LABEL_LASTPLAYEDDAYS, "[days]", "[s]");
			Carries(EPopupStringId.GetString, EPopupStringId.POPUP_LABEL_MAINTENANCE, "[30]");
			Carries(EFtueStringId.GetString, EFtueStringId.FTUE_STEP_MATCHSETTINGSMODIFIERS, "[powerup]");
			Carries(ECampaignStringId.GetString, ECampaignStringId.CAMPAIGN_SUCCESS, "[quantity]", "[item]");
			// Each campaign reward name must hold "[s]" in both languages.
			foreach (string item in new[] { ECampaignStringId.CAMPAIGN_REWARD_RINGO, ECampaignStringId.CAMPAIGN_REWARD_BLAST, ECampaignStringId.CAMPAIGN_REWARD_INSTA, ECampaignStringId.CAMPAIGN_REWARD_POINT, ECampaignStringId.CAMPAIGN_REWARD_VISION })
				Carries(ECampaignStringId.GetString, item, "[s]");
		}

		LocalizerManager.Instance.ChangeLanguage(ELanguage.English);
		Object.Destroy(localization);
		Engine.Frames(1);
	}
}
