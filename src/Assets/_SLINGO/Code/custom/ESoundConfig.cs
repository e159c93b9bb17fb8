/// <summary>
/// The sound categories (the audio toolkit's category names) and the sound banks of the game.
/// </summary>
public static class ESoundConfig
{
	public enum SoundCategory
	{
		Music,
		SFX,
	}

	public enum SoundBank
	{
		BasicMusicKit,
		BasicUIKit,
		IntroKit,
	}
}
