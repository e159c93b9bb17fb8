/*
 * Runs each fetch as a coroutine on this component. The callback gets the downloaded text, or null
 * after a warning is logged when WWW reports an error.
 */
using System;
using System.Collections;

using UnityEngine;

namespace com.garrarel.snowstorm.versioning.unity.loaders.scripts
{
	/// <summary>
	/// Runs the downloads of a UnityJSONLoader.
	/// </summary>
	public class JSONLoadingScript : MonoBehaviour
	{
		public void Load(string aUrl, Action<string> aOnLoaded)
		{
			StartCoroutine(LoadRoutine(aUrl, aOnLoaded));
		}
		
		private IEnumerator LoadRoutine(string aUrl, Action<string> aOnLoaded)
		{
			WWW www = new WWW(aUrl);
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("JSON file " + aUrl + " could not be loaded: " + www.error);
				aOnLoaded(null);
			}
			else
			{
				aOnLoaded(www.text);
			}
			www.Dispose();
		}
	}
}
