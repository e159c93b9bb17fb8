/*
 * Checks that LocalSaveManager's data survives a restart: managers come up from their prefabs on a
 * temporary data folder, values are changed and saved, the managers are destroyed, and new ones
 * read the same folder back. The theory runs once with the file back end and once with
 * PlayerPrefs, chosen on ProfileManager before LocalSaveManager starts. StartManagers first drops
 * earlier registrations, so each start registers and loads anew.
 */
using System.IO;
using BelmeZa;
using UnityEngine;
using Xunit;

// The local save files of LocalSaveManager (preferences, login, tutorials, challenge) written through BelmeZa.ProfileManager,
// then read back by managers started again on the same data folder, through the file back end and the PlayerPrefs one.
public class LocalSaveTests
{
	/// <summary>
	/// The quick-save names LocalSaveManager's data uses, unregistered before each start so the new
	/// managers register them again.
	/// </summary>
	private static readonly string[] s_QuickFiles = { "UserPreferences", "UserLogin", "TutorialData", "Challenge" };

	// Starts ProfileManager and LocalSaveManager from their manager prefabs, as AppManager does, on a fresh process's registrations.
	private static GameObject[] StartManagers(bool aPlayerPrefs)
	{
		foreach (string file in s_QuickFiles) ProfileManager.InstanceQuick.Unregister(file, false);
		ProfileManager.InstanceAdvanced.Unregister("/", "BaseGlobalFile", "ProfileManager", false);
		GameObject profile = (GameObject)Object.Instantiate(Resources.Load("Managers/ProfileManager"));
		// Set before LocalSaveManager exists, so its saves go through PlayerPrefs instead of
		// files.
		if (aPlayerPrefs) ProfileManager.Instance.SetReadWriteMethods(new ReadWriteDataWebPlayer());
		GameObject local = (GameObject)Object.Instantiate(Resources.Load("Managers/LocalSaveManager"));
		Engine.Frames(1);
		return new[] { profile, local };
	}

	private static void Stop(GameObject[] aManagers)
	{
		foreach (GameObject manager in aManagers) Object.Destroy(manager);
		Engine.Frames(1);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void EachLocalFileIsReadBackAfterARestart(bool aPlayerPrefs)
	{
		LocalizationTests.UseRepositoryResources();
		// A new random folder, so the first start finds no saves and sees defaults such as music
		// on.
		string folder = Path.Combine(Path.GetTempPath(), "localsave-" + Path.GetRandomFileName());
		Application.SetPersistentDataPath(folder);

		GameObject[] managers = StartManagers(aPlayerPrefs);
		LocalSaveManager saves = LocalSaveManager.Instance;
		Assert.True(saves.PreferencesData.IsMusicEnabled);
		saves.PreferencesData.UpdateValues(false, false);
		saves.PreferencesData.SelectedLanguage = ELanguage.French;
		saves.PreferencesData.Save();
		// Stored in Juggler form; a Juggler built on the stored hash gives s3cret! back, checked
		// after the restart.
		saves.LoginData.UpdateValues(ELoginProcessType.Email, "ann@example.com", new Juggler("s3cret!").ToString());
		saves.LoginData.Save();
		saves.TutorialData.UpdateTutorialStep(ETutorial.NewGame, true);
		saves.TutorialData.Save();
		saves.ChallengeData.SaveChallengeToForfeit(42);
		saves.ChallengeData.StoreUnstartedFriendChallenge(new UnstartedChallenge { OpponentId = 7, Seed = 99 });
		saves.ChallengeData.UnsentChallenge.Score = 1234;
		saves.ChallengeData.ConsumedPowerUps.BlastTiles = 2;
		saves.ChallengeData.Save();
		// Saved twice before the check below on Challenge_QuCopySave.svg.
		saves.ChallengeData.Save();
		Stop(managers);

		// The file back end writes <name>_Qu.svg files into the data folder; the PlayerPrefs one
		// writes none and has a key made of the folder path and the file name instead.
		Assert.Equal(!aPlayerPrefs, File.Exists(Path.Combine(folder, "UserPreferences_Qu.svg")));
		Assert.Equal(!aPlayerPrefs, File.Exists(Path.Combine(folder, "Challenge_QuCopySave.svg")));
		Assert.Equal(aPlayerPrefs, PlayerPrefs.HasKey(folder + "/UserLogin_Qu.svgQuickManagerId"));

		// Same folder, new managers: every value below is read back from the saves.
		managers = StartManagers(aPlayerPrefs);
		saves = LocalSaveManager.Instance;
		Assert.False(saves.PreferencesData.IsMusicEnabled);
		Assert.False(saves.PreferencesData.IsSFXEnabled);
		Assert.Equal(ELanguage.French, saves.PreferencesData.SelectedLanguage);
		Assert.Equal(ELoginProcessType.Email, saves.LoginData.LoginProcessType);
		Assert.Equal("ann@example.com", saves.LoginData.EmailAddress);
		Assert.Equal("s3cret!", new Juggler(saves.LoginData.EmailHash).ToString());
		Assert.True(saves.TutorialData.TutorialStepStatus[ETutorial.NewGame]);
		Assert.True(saves.ChallengeData.IsChallengeToForfeit);
		Assert.Equal(42, saves.ChallengeData.ChallengeToForfeitId);
		Assert.Equal(99, saves.ChallengeData.GetUnstartedFriendChallenge(7).Seed);
		Assert.Equal(1234, saves.ChallengeData.UnsentChallenge.Score);
		Assert.Equal(2, saves.ChallengeData.ConsumedPowerUps.BlastTiles);
		Stop(managers);
	}

	[Fact]
	public void AnUnregisteredManagerIsNoLongerLoadedFromItsFile()
	{
		LocalizationTests.UseRepositoryResources();
		Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "localsave-" + Path.GetRandomFileName()));
		GameObject[] managers = StartManagers(false);
		int loads = 0;
		// A registration whose load callback counts calls and whose writer writes nothing.
		SaveMethodGlobal.RegistrationInfo info = new SaveMethodGlobal.RegistrationInfo("/", "Scores", "ScoreManager", (aReader, aVersion) => loads++, aWriter => { }, () => { }, 1, false, false);
		ProfileManager.InstanceAdvanced.Register(info);
		Assert.Equal(ESaveResult.Success, ProfileManager.InstanceAdvanced.SaveDataToFile("/", "Scores", false));

		ProfileManager.InstanceAdvanced.Unregister(info);
		// After Unregister the load does not call the reader, so loads stays 0 although the file
		// was saved.
		ProfileManager.InstanceAdvanced.LoadDataFromFile("/", "Scores", false);

		Assert.Equal(0, loads);
		Stop(managers);
	}

	[Fact]
	public void TheProfilesOnDiskAreListed()
	{
		LocalizationTests.UseRepositoryResources();
		string folder = Path.Combine(Path.GetTempPath(), "localsave-" + Path.GetRandomFileName());
		Application.SetPersistentDataPath(folder);
		// Created before the managers start, so GetProfiles lists Ann by its folder name under
		// User.
		Directory.CreateDirectory(Path.Combine(folder, "User", "Ann"));
		GameObject[] managers = StartManagers(false);

		Assert.Contains("Ann", ProfileManager.Instance.GetProfiles);
		Stop(managers);
	}
}
