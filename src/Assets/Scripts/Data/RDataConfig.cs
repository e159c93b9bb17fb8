/*
 * Lets an asset hold the list of GUID-to-value pairs that describe RData entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	public class RDataConfig : ScriptableObject
	{
		[System.Serializable]
		public class RDataInfos
		{
			public string m_RDataGUID;
			public RDataValue m_Value;

			public RDataInfos(string aGUID, RDataValue aValue)
			{
				m_RDataGUID = aGUID;
				m_Value = aValue;
			}
		}

		public List<RDataInfos> m_RDataConfig = new List<RDataInfos>();

	}
}
