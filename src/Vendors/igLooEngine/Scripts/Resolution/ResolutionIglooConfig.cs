/*
 * ScriptableObject singleton, loaded lazily from resources, that holds the list of resolution
 * entries and an editor-chosen current index. On first load ValidateResolutions makes sure the
 * list has at least one entry and that the current index matches some entry. CurrentResolution
 * takes the best index from ResolutionManager in builds, the stored index in editor play mode, and
 * 0 in edit mode. CurrentResolutionData uses that value to index the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	[Serializable]
	public class ResolutionData
	{
		// Index of the last highest existing value of Resolution enum from the generated class Resolution.
		public int m_ResolutionIndex = -1;

		// Max height of the current device
		public int m_MaxHeight;

		// Min height of the current device
		public int m_MinHeight;

		// To scale UI with the resolution difference
		public int m_ReferenceHeight;

		public string m_ResolutionNameInEnum;

		public override string ToString()
		{
			return String.Format("ResolutionData(index={0}, MinHeight={1}, MaxHeight={2}, ReferenceHeight={3}, ResolutionNameInEnum={4})",
				m_ResolutionIndex, m_MinHeight, m_MaxHeight, m_ReferenceHeight, m_ResolutionNameInEnum);
		}
	}

	public class ResolutionIglooConfig : ScriptableObject
	{
		static private ResolutionIglooConfig s_Instance;

		static public ResolutionIglooConfig Instance
		{
			get
			{
				// Unity's object bool test also treats a destroyed asset as missing and reloads
				// it. If the load fails, Instance returns null and the static accessors below
				// throw.
				if (!s_Instance)
				{
					s_Instance = IglooPath.LoadResource<ResolutionIglooConfig>(IglooPath.SCREEN_RESOLUTION_CONFIG);
					if (s_Instance)
					{
						s_Instance.ValidateResolutions();
					}
				}

				return s_Instance;
			}
		}

		static public int CurrentResolution
		{
			get
			{
				if (!Application.isEditor)
					return ResolutionManager.BestResolutionIndex;

				return !Application.isPlaying ? 0 : Instance.m_CurrentResolution;
			}
		}

		static public List<ResolutionData> ResolutionData
		{
			get { return Instance.m_ResolutionData; }
		}

		/// <summary>
		/// Copies every field of each entry, so changes to the clones never touch the asset. A new
		/// field added to ResolutionData must also be copied here.
		/// </summary>
		static public List<ResolutionData> GetResolutionDataClone()
		{
			List<ResolutionData> resData = new List<ResolutionData>();

			foreach (ResolutionData data in Instance.m_ResolutionData)
			{
				resData.Add(new ResolutionData
				{
					m_MaxHeight = data.m_MaxHeight,
					m_MinHeight = data.m_MinHeight,
					m_ReferenceHeight = data.m_ReferenceHeight,
					m_ResolutionIndex = data.m_ResolutionIndex,
					m_ResolutionNameInEnum = data.m_ResolutionNameInEnum
				});
			}

			return resData;
		}

		static public ResolutionData CurrentResolutionData
		{
			// The resolution index is used as a list position, so entries are expected in index
			// order. For example, index 2 reads the third entry.
			get { return Instance.m_ResolutionData[CurrentResolution]; }
		}

		public void ClearResolutions()
		{
			if (m_ResolutionData != null)
				m_ResolutionData.Clear();
		}

		public bool IsDataValid()
		{
			// Rejects an empty list or any entry whose reference height is 0. That height is a
			// divisor in ResolutionManager's ratio.
			if (m_ResolutionData == null || m_ResolutionData.Count == 0)
				return false;

			foreach (ResolutionData data in m_ResolutionData)
				if (data.m_ReferenceHeight == 0)
					return false;

			return true;
		}

		private void ValidateResolutions()
		{
			m_ResolutionData = m_ResolutionData ?? new List<ResolutionData>();
			if (m_ResolutionData.Count == 0)
				m_ResolutionData.Add(new ResolutionData());

			// For example, a stored index of 3 with entries indexed 0 to 2 resets to 0.
			if (!m_ResolutionData.Exists(aData => aData.m_ResolutionIndex == m_CurrentResolution))
				m_CurrentResolution = 0;
		}

		public int m_CurrentResolution;
		public List<ResolutionData> m_ResolutionData;

		[HideInInspector]
		public string m_EnumName;
	}
}
