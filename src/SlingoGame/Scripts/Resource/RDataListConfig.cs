/*
 * Asset holding a list of RData entries; lookup by name scans in order, returns the first match,
 * or null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class RDataListConfig : ScriptableObject
{
	public List<RData> DataList;

	public RData GetRDataWithName(string aName)
	{
		int count = this.DataList.Count;
		for (int i = 0; i < count; i++)
		{
			RData rData = this.DataList[i];
			if (rData.name == aName)
			{
				return rData;
			}
		}
		return null;
	}
}
