/*
 * Gives JSONLoader its text fetching by adding a JSONLoadingScript of type TScript to the given
 * object and passing each request to it. Dispose removes the component.
 */
using System;

using UnityEngine;

using com.garrarel.snowstorm.versioning.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders.scripts;

namespace com.garrarel.snowstorm.versioning.unity.loaders
{
	/// <summary>
	/// Fetches the JSON files with WWW, through a loading script it adds to the given object.
	/// </summary>
	public class UnityJSONLoader<TScript> : JSONLoader, IDisposable where TScript : JSONLoadingScript
	{
		private TScript mScript;
		
		#region Constructors
		
		public UnityJSONLoader(string aBasePath, GameObject aGameObject) : base(aBasePath)
		{
			mScript = aGameObject.AddComponent<TScript>();
		}
		
		#endregion
		
		#region Methods
		
		protected override void LoadText(string aUrl, Action<string> aOnLoaded)
		{
			// After Dispose, or once Unity has destroyed the component (a destroyed component
			// compares equal to null), every load at once gets null.
			if (mScript == null)
			{
				aOnLoaded(null);
				return;
			}
			mScript.Load(aUrl, aOnLoaded);
		}
		
		public void Dispose()
		{
			if (mScript != null)
			{
				UnityEngine.Object.Destroy(mScript);
				mScript = null;
			}
		}
		
		#endregion
	}
}
