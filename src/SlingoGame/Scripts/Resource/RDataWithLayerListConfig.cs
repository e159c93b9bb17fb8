/*
 * Asset pairing each RData with its layer; lookups scan the list and match on the wrapped RData's
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

[System.Serializable]
public class RDataWithLayer
{
	public RData RData;
	public ELayers Layer;
	public RDataWithLayer(RData aRData, ELayers aLayer)
	{
		this.RData = aRData;
		this.Layer = aLayer;
	}
}

public class RDataWithLayerListConfig : ScriptableObject
{
	public List<RDataWithLayer> DataList;
	public RDataWithLayer GetRDataWithName(string aRDataName)
	{
		int count = this.DataList.Count;
		for (int i = 0; i < count; i++)
		{
			RDataWithLayer rDataWithLayer = this.DataList[i];
			// Returns the first matching pair, or null after a full scan.
			if (rDataWithLayer.RData.name == aRDataName)
			{
				return rDataWithLayer;
			}
		}
		return null;
	}
}
