using System;

using UnityEngine;

using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using FullSerializer;

namespace com.garrarel.snowstorm.versioning
{
	public static class CensusLoadingUtils
	{
		/// <summary>
		/// Loads the census file of the given version and keeps its items in the CensusCache.
		/// aOnCensusLoaded tells whether the census was loaded.
		/// </summary>
		public static void Load(string aCensusFilePath, int aCensusVersion, JSONLoader aJSONLoader, Action<bool> aOnCensusLoaded)
		{
			aJSONLoader.Load(aCensusFilePath, data =>
			{
				bool isLoaded = false;
				if (data != null)
				{
					Census census = null;
					try
					{
						new fsSerializer().TryDeserialize(data, ref census).AssertSuccess();
					}
					catch (Exception e)
					{
						Debug.LogError("Census file " + aCensusFilePath + " could not be read: " + e.Message);
					}
					if (census != null && census.Version != aCensusVersion)
					{
						Debug.LogError("Census file " + aCensusFilePath + " is version " + census.Version + ", expected " + aCensusVersion);
					}
					else if (census != null)
					{
						CensusCache.Instance.Replace(census.Items);
						isLoaded = true;
					}
				}
				if (aOnCensusLoaded != null)
				{
					aOnCensusLoaded(isLoaded);
				}
			});
		}
	}
}
