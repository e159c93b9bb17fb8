using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Localization through the game's LocalizationLoader, LocalizerManager and LocalizationUtil, from Resources/Localization.
public class LocalizationTests
{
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

		Assert.Equal("en", LocalizerManager.Instance.Language);
		Assert.Equal("New game", EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_BTN_NEWGAME));
		Assert.Equal("Forgot password?", EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_BTN_FORGOTPASSWORD));
		Assert.Equal("1,234,567", LocalizationUtil.Format(1234567));
		Assert.Equal("$12.50", 12.5f.FormatCurrency(2));
		Assert.Equal("22nd", LocalizationUtil.FormatRank(22));

		// As ProfileModule.ChangeUserLanguage does.
		LocalizationUtil.SetActiveCultureInfo(ELanguage.French);
		LocalizerManager.Instance.ChangeLanguage(ELanguage.French);

		Assert.Equal("fr", LocalizerManager.Instance.Language);
		Assert.Equal("Nouvelle partie", EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_BTN_NEWGAME));
		Assert.Equal("Mot de passe oublié ?", EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_BTN_FORGOTPASSWORD));
		Assert.Equal("1 234 567", LocalizationUtil.Format(1234567));
		Assert.Equal("12,50 $", 12.5f.FormatCurrency(2));
		Assert.Equal("22e", LocalizationUtil.FormatRank(22));

		LocalizationUtil.SetActiveCultureInfo(ELanguage.English);
		LocalizerManager.Instance.ChangeLanguage(ELanguage.English);
		Object.Destroy(localization);
		Engine.Frames(1);
	}
}
