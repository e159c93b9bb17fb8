using System.Collections;

namespace BelmeZa
{
	/// <summary>
	/// An animation played by its UIScreen when the screen comes in (intro) and goes out (outro).
	/// </summary>
	public interface IUIScreenAnimation
	{
		IEnumerator PlayIntro();

		IEnumerator PlayOutro();
	}
}
