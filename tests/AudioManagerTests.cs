/*
 * Each test instantiates the AudioManager prefab, loads the BasicUIKit sound bank, then plays
 * GenericClick. One test plays it directly while the SFX category volume goes to zero and back.
 * The other plays it by clicking a SlingoUIButton. Each test destroys what it made and runs a
 * frame, so the next test starts without this manager.
 */
using BelmeZa;
using UnityEngine;
using UnityStubs;
using Xunit;

// Sounds through the game's AudioManager (the concrete AudioToolkitManager of Resources/Managers/AudioManager) and its sound banks.
public class AudioManagerTests
{
	/// <summary>
	/// The bank's callback must have run within three frames, or the assertion fails before any
	/// sound is tried.
	/// </summary>
	private static GameObject LoadManagerAndUIKit()
	{
		LocalizationTests.UseRepositoryResources();
		GameObject manager = (GameObject)Object.Instantiate(Resources.Load("Managers/AudioManager"));
		bool loaded = false;
		AudioManager.Instance.LoadSoundBank(SoundPrefab.BasicUIKit.ToRData(), aBank => loaded = true);
		Engine.Frames(3);
		Assert.True(loaded);
		return manager;
	}

	[Fact]
	public void ACategoryMutedThroughItsVolumeNoLongerPlays()
	{
		GameObject manager = LoadManagerAndUIKit();

		Assert.NotNull(AudioManager.Instance.PlaySound(ESoundId.GenericClick));
		AudioManager.Instance.SetCategoryVolume(ESoundConfig.SoundCategory.SFX.ToString(), 0);
		// At volume zero, PlaySound returns null, and that null is how the test sees the muted
		// category.
		Assert.Null(AudioManager.Instance.PlaySound(ESoundId.GenericClick));
		AudioManager.Instance.SetCategoryVolume(ESoundConfig.SoundCategory.SFX.ToString(), 1);
		Assert.NotNull(AudioManager.Instance.PlaySound(ESoundId.GenericClick));

		Object.Destroy(manager);
		// Unity defers Object.Destroy to the end of the frame, so the frame is run before the next
		// test.
		Engine.Frames(1);
	}

	[Fact]
	public void AButtonClickPlaysItsClickSound()
	{
		GameObject manager = LoadManagerAndUIKit();
		GameObject button = new GameObject("PlayButton");
		button.AddComponent<SlingoUIButton>();
		// The click sound is stopped first, so the later IsPlaying check can only pass because of
		// the click.
		AudioManager.Instance.StopSound(ESoundId.GenericClick.ToString());
		Assert.False(AudioController.IsPlaying(ESoundId.GenericClick.ToString()));

		PlayerInput.Run("click", "PlayButton");

		Assert.True(AudioController.IsPlaying(ESoundId.GenericClick.ToString()));
		Object.Destroy(button);
		Object.Destroy(manager);
		Engine.Frames(1);
	}
}
