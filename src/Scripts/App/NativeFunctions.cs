using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Values the device's native layer gives.
	/// </summary>
	public static class NativeFunctions
	{
		/// <summary>
		/// The application's bundle version (version name of the installed package).
		/// </summary>
		public static string GetBundleVersion()
		{
			return Application.version;
		}
	}
}
