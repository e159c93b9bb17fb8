using System;
using UnityEngine;

namespace Thanos.Core
{
	/// <summary>
	/// The Thanos settings of the app (Resources/ThanosConfig), given to ThanosManager.Initialize.
	/// </summary>
	public class Config : ScriptableObject
	{
		[Serializable]
		public class PlatformConfig
		{
			public string HockeyAppID;
			public string HockeyAppSecret;
		}

		public PlatformConfig Platform = new PlatformConfig();
	}
}
