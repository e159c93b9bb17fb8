using System;

using UnityEngine;

using FullSerializer;

namespace com.garrarel.snowstorm.versioning.loaders
{
	/// <summary>
	/// Reads JSON files under a base path. The text is fetched by the kind of loader; the result is the parsed
	/// JSON, or null when the file could not be fetched or read.
	/// </summary>
	public abstract class JSONLoader
	{
		#region Constructors
		
		protected JSONLoader(string aBasePath)
		{
			BasePath = aBasePath;
		}
		
		#endregion
		
		#region Properties
		
		public string BasePath { get; private set; }
		
		#endregion
		
		#region Methods
		
		public void Load(string aRelativePath, Action<fsData> aOnLoaded)
		{
			string url = BasePath + aRelativePath;
			LoadText(url, text =>
			{
				fsData data = null;
				if (text != null)
				{
					try
					{
						data = fsJsonParser.Parse(text);
					}
					catch (Exception e)
					{
						Debug.LogError("JSON file " + url + " could not be parsed: " + e.Message);
					}
				}
				aOnLoaded(data);
			});
		}
		
		/// <summary>
		/// Fetches the text at aUrl; gives null when it could not be fetched.
		/// </summary>
		protected abstract void LoadText(string aUrl, Action<string> aOnLoaded);
		
		#endregion
	}
}
