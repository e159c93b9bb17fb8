/*
 * Chooses the device's resolution entry by screen height and computes the ratio of that entry's
 * reference height to the reference height of the entry with index 0. Both results are cached in
 * statics after first use, so screen height changes made later are not reflected.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	public class ResolutionManager
	{
		/// <summary>
		/// Path template whose {0} placeholder receives a file name.
		/// </summary>
		static public readonly IglooPath	s_ResolutionEnumPath = IglooPathExtension.Create(
			IglooPath.SCRIPT, @"Resolution\{0}.cs");

		static private ResolutionData		s_BestResolution;
		static private ResolutionData		s_MainResolution;
		static private float?				s_ResolutionRefRatio;

		static public ResolutionData BestResolution
		{
			get { return s_BestResolution ?? (s_BestResolution = FindBestCurrentResolution(ResolutionIglooConfig.Instance)); }
		}

		static public int BestResolutionIndex
		{
			get { return BestResolution.m_ResolutionIndex; }
		}

		static private ResolutionData FindBestCurrentResolution(ResolutionIglooConfig aConfig)
		{
			// Throws when the config asset could not be loaded.
			if (aConfig == null)
				throw new Exception(
					string.Format("{0}::FindBestCurrentResolution - " +
					              "Unable to select a resolution since {1} was't found.",
						typeof(ResolutionManager).Name, IglooPath.SCREEN_RESOLUTION_CONFIG.FileName()));

			int height = Screen.height;
			ResolutionData bestData = null;

			// The first entry whose inclusive range holds the height wins, so overlapping ranges
			// resolve by list order. For example, height 1080 with ranges 0–900 and 901–1200 picks
			// the second entry.
			foreach (ResolutionData data in aConfig.m_ResolutionData)
			{
				if (height >= data.m_MinHeight && height <= data.m_MaxHeight)
				{
					bestData = data;
					break;
				}
			}

			if (bestData == null)
			{
				// The first entry is the fallback. Loading through Instance guarantees that the
				// list has one.
				bestData = aConfig.m_ResolutionData[0];
				Debug.LogWarning(string.Format("{0}::FindBestCurrentResolution - " +
				                               "Found no resolution because that fits with the current device." +
				                               "\nMake sure you have correctly set your Resolutions in the Atlas Maker tool." +
				                               "\nWill use the first resolution as a default.",
					typeof(ResolutionManager).Name));
			}

			Debug.Log(string.Format("{0}::FindBestCurrentResolution - " +
			                        "Best Resolution found is {1}\nScreen.height={2}, Screen.orientation={3}",
				typeof(ResolutionManager).Name, bestData, height, Screen.orientation));

			return bestData;
		}

		static public float CurrentResolutionRefRatio
		{
			get
			{
				// In the editor, edit mode and invalid data both return 1 without caching, so
				// later edits to the config take effect.
				if (Application.isEditor)
				{
					if (!Application.isPlaying)
						return 1;
					if (!ResolutionIglooConfig.Instance.IsDataValid())
						return 1;
				}

				if (s_ResolutionRefRatio.HasValue)
					return s_ResolutionRefRatio.Value;

				// In builds, invalid data fixes the ratio at 1 for the rest of the session.
				if (!Application.isEditor && !ResolutionIglooConfig.Instance.IsDataValid())
					s_ResolutionRefRatio = 1;

				// For example, a current reference of 720 over a main reference of 1440 caches
				// 0.5.
				return s_ResolutionRefRatio ??
				       ((s_ResolutionRefRatio = (float) ResolutionIglooConfig.CurrentResolutionData.m_ReferenceHeight /
				                                (float) MainResolutionReference.m_ReferenceHeight).Value);
			}
		}

		static private ResolutionData MainResolutionReference
		{
			get
			{
				// If no entry has index 0, Find returns null and the ratio throws. The null is not
				// cached, so the search runs again on the next call.
				return s_MainResolution ?? (s_MainResolution =
				                            ResolutionIglooConfig.Instance.m_ResolutionData.Find(res => res.m_ResolutionIndex == 0));
			}
		}
	}
}
