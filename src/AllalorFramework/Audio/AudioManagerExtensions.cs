using BelmeZa;

/// <summary>
/// Plays the game's sounds by their ESoundId: the sound banks name each sound after its ESoundId entry.
/// </summary>
public static class AudioManagerExtensions
{
	/// <summary>
	/// Plays a sound.
	/// </summary>
	/// <returns>The sound.</returns>
	/// <param name="aAudioManager">The audio manager.</param>
	/// <param name="aSoundId">The sound id.</param>
	/// <param name="aVolume">Volume to play the sound with (1.0 being the 100%).</param>
	/// <param name="aDelay">Delay before the sound is played.</param>
	/// <param name="aStartTime">Sound start time.</param>
	public static IAudioObject PlaySound(this AudioManager aAudioManager, ESoundId aSoundId, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f)
	{
		return aAudioManager.PlaySound(aSoundId.ToString(), aVolume, aDelay, aStartTime);
	}

	/// <summary>
	/// Plays a music.
	/// </summary>
	/// <returns>The music.</returns>
	/// <param name="aAudioManager">The audio manager.</param>
	/// <param name="aSoundId">The music's sound id.</param>
	public static IAudioObject PlayMusic(this AudioManager aAudioManager, ESoundId aSoundId)
	{
		return aAudioManager.PlayMusic(aSoundId.ToString());
	}
}
