using BelmeZa;
using UnityEngine;
using Xunit;

public class AudioManagerTests
{
	[Fact]
	public void ACategoryMutedThroughItsVolumeNoLongerPlays()
	{
		LocalizationTests.UseRepositoryResources();
		GameObject manager = (GameObject)Object.Instantiate(Resources.Load("Managers/AudioManager"));
		bool loaded = false;
		AudioManager.Instance.LoadSoundBank(SoundPrefab.BasicUIKit.ToRData(), aBank => loaded = true);
		Engine.Frames(3);
		Assert.True(loaded);
		Assert.True(AudioManager.Instance.IsSoundBankLoaded(SoundPrefab.BasicUIKit.ToRData()));

		Assert.NotNull(AudioManager.Instance.PlaySound(ESoundId.GenericClick));
		AudioManager.Instance.SetCategoryVolume(ESoundConfig.SoundCategory.SFX.ToString(), 0);
		Assert.Null(AudioManager.Instance.PlaySound(ESoundId.GenericClick));
		AudioManager.Instance.SetCategoryVolume(ESoundConfig.SoundCategory.SFX.ToString(), 1);
		Assert.NotNull(AudioManager.Instance.PlaySound(ESoundId.GenericClick));

		Object.Destroy(manager);
		Engine.Frames(1);
	}
}
