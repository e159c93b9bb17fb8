using UnityEngine;
using System.Collections;

namespace BelmeZa
{
	/// <summary>
	/// A loader behind RData : Data sends every load to the registered one (or to the default BaseLoader).
	/// </summary>
	public interface IDataLoader
	{
		// The behaviour that runs the loading coroutines.
		MonoBehaviour GetInstance();

		// Yields the loaded Object as its last value.
		IEnumerator LoadResources(RData aData);

		IEnumerator LoadLevel(RData aData);

		UnityEngine.Object GetResources(RData aData);

		bool IsAvailable(RData aData, out string aErrorMessage);
	}
}
