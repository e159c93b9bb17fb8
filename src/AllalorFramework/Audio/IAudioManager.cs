namespace BelmeZa
{
	/// <summary>
	/// Audio manager interface for managing the global sound volume and sound banks loading (see AudioManager).
	/// </summary>
	public interface IAudioManager
	{
	}
}
