namespace BelmeZa
{
	/// <summary>
	/// A sound or music played by an AudioManager.
	/// </summary>
	public interface IAudioObject
	{
	}
}
