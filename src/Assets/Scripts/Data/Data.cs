/*
 * Routes every RData asset and scene request through one static entry point. If an IDataLoader has
 * been registered, that loader handles requests; otherwise a hidden BaseLoader component is
 * created on first use and reused. Asynchronous loads run as coroutines on the active loader's
 * MonoBehaviour. RDataDictionary's cache decides which request actually loads an asset and then
 * receives the loaded object. GetResources and IsAvailable skip the cache and ask the active
 * loader directly.
 */
using UnityEngine;
using System.Collections;

namespace BelmeZa {
	public static class Data {

		/// <summary>
		/// Loader set through RegisterDataLoader; while it is null, every public call falls back to
		/// the Default Loader path.
		/// </summary>
		private static IDataLoader s_DataLoader;
		/// <summary>
		/// Fallback BaseLoader, created lazily by the first Default Loader call and reused after
		/// that.
		/// </summary>
		private static IDataLoader s_TempLoader;

		/// <summary>
		/// Optional hook that BaseLoader.LoadResources and RData.target call to get an object when
		/// Resources.Load finds nothing or the game is not playing.
		/// </summary>
		public static System.Func<RData, UnityEngine.Object> GetObjectInEditor;

		/// <summary>
		/// Only the first registration is kept; later calls are ignored with a warning until that
		/// loader is unregistered.
		/// </summary>
		public static void RegisterDataLoader(IDataLoader aDataLoaderInstance)
		{
			if (s_DataLoader == null)
			{
				s_DataLoader = aDataLoaderInstance;
			}
			else
			{
				Debug.LogWarning("Data.RegisterDataLoader - A IDataLoader has already been attached to the Data class. Ignoring this new RegisterDataLoader call");
			}
		}

		/// <summary>
		/// Clears the loader only when the argument is the registered instance, so an unrelated
		/// instance cannot remove the current loader.
		/// </summary>
		public static void UnRegisterDataLoader(IDataLoader aDataLoaderInstance)
		{
			if (s_DataLoader == aDataLoaderInstance)
			{
				s_DataLoader = null;
			}
			else
			{
				Debug.LogWarning("Data.UnRegisterDataLoader - You are trying to UnRegister a DataLoader who is not the current DataLoader.");
			}
		}

		public static UnityEngine.Object GetResources(RData aData)
		{
			if (s_DataLoader == null)
			{
				return GetResources_Default(aData);
			}
			else
			{
				return s_DataLoader.GetResources(aData);
			}
		}

		/// <summary>
		/// AddToCache decides which request does the work: when it returns true, this call starts
		/// the real load; otherwise the returned coroutine only waits until the RData reports
		/// IsLoaded.
		/// </summary>
		public static Coroutine LoadResources(RData aData) {
			if (s_DataLoader == null) {
				return LoadResources_Default(aData);
			} else if (RDataDictionary.AddToCache(aData))
			{
				return s_DataLoader.GetInstance().StartCoroutineAdvanced(LoadResources_Internal(aData));
			}
			else
			{
				return s_DataLoader.GetInstance().StartCoroutineAdvanced(WaitForRDataLoading(aData));
			}
		}

		public static bool IsAvailable(RData aData, out string aErrorMessage) {
			if (s_DataLoader == null) {
				return IsAvailable_Default(aData, out aErrorMessage);
			} else {
				return s_DataLoader.IsAvailable(aData, out aErrorMessage);
			}
		}

		public static Coroutine LoadLevel(RData aData) {
			if (s_DataLoader == null) { 
				return LoadLevel_Default(aData);
			} else { 
				return s_DataLoader.GetInstance().StartCoroutineAdvanced(s_DataLoader.LoadLevel(aData));
			}
		}

		/// <summary>
		/// Polls once per frame and finishes on the first frame that IsLoaded is true.
		/// </summary>
		private static IEnumerator WaitForRDataLoading(RData aData)
		{
			while (!aData.IsLoaded)
			{
				yield return null;
			}
			yield break;
		}

		private static IEnumerator LoadResources_Internal(RData aData)
		{
			// The loader's enumerator yields the loaded object as its last value, which is read
			// back through value.Value once the coroutine has finished.
			Coroutine<Object> value = s_DataLoader.GetInstance().StartCoroutine<Object>(s_DataLoader.LoadResources(aData));
			yield return value.coroutine;
			
			Object objValue = value.Value;

			// Puts the object into the cache entry created by AddToCache; IsLoaded and
			// RData.target read this entry.
			switch (RDataDictionary.UpdateCacheInstance(aData, objValue))
			{
				case RDataAddResult.Added:
					break;
				case RDataAddResult.None:
					break;
			}
			yield break;
		}


		#region Default Loader

		public static Coroutine LoadResources_Default(RData aData)
		{
			s_TempLoader = s_TempLoader ?? CreateDefaultLoader();

			if (RDataDictionary.AddToCache(aData))
			{
				return s_TempLoader.GetInstance().StartCoroutineAdvanced(LoadResources_Internal_Default(aData));
			}
			else
			{
				return s_TempLoader.GetInstance().StartCoroutineAdvanced(WaitForRDataLoading(aData));
			}
		}

		private static UnityEngine.Object GetResources_Default(RData aData)
		{
			s_TempLoader = s_TempLoader ?? CreateDefaultLoader();
			return s_TempLoader.GetResources(aData);
		}

		private static bool IsAvailable_Default(RData aData, out string aErrorMessage)
		{
			s_TempLoader = s_TempLoader ?? CreateDefaultLoader();
			return s_TempLoader.IsAvailable(aData, out aErrorMessage);
		}

		private static IEnumerator LoadResources_Internal_Default(RData aData)
		{
			// Same sequence as LoadResources_Internal, but it uses the fallback loader.
			Coroutine<Object> value = s_TempLoader.GetInstance().StartCoroutine<Object>(s_TempLoader.LoadResources(aData));
			yield return value.coroutine;

			switch (RDataDictionary.UpdateCacheInstance(aData, value.Value))
			{
				case RDataAddResult.Added:
					break;
				case RDataAddResult.None:
					break;
			}
			yield break;
		}

		private static IDataLoader CreateDefaultLoader() {
			GameObject dummy = new GameObject("BaseLoader");
			// DontDestroyOnLoad is only applied in play mode, and HideAndDontSave keeps the object
			// out of the hierarchy and out of saved scenes.
			if (Application.isPlaying)
			{
				Object.DontDestroyOnLoad(dummy);
			}
			dummy.hideFlags = HideFlags.HideAndDontSave;
			BaseLoader loader = dummy.AddComponent<BaseLoader> ();
			// Also sets the field itself, so callers that assign the return value to s_TempLoader
			// store the same instance.
			s_TempLoader = loader;
			return loader;
		}

		private static Coroutine LoadLevel_Default(RData aData)
		{
			s_TempLoader = s_TempLoader ?? CreateDefaultLoader();
			return s_TempLoader.GetInstance().StartCoroutineAdvanced (s_TempLoader.LoadLevel(aData));
		}

		#endregion
	}

}
