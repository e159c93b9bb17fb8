using UnityEngine;
using System;
using System.Collections.Generic;
using ObreVik;


namespace BelmeZa
{
	/// <summary>
	/// Tags an enum value with a layer name, which ToScreenLayer resolves into a layer.
	/// </summary>
	public class EScreenLayerAttribute : Attribute
	{
		public string	m_Layer;

		public EScreenLayerAttribute(string aLayerName) { m_Layer = aLayerName; }
	}

	public static class EScreenLayerUtil
	{
		public static ScreenManager.Layer ToScreenLayer(this Enum aEnumeration)
		{
			EScreenLayerAttribute	lLayerName = aEnumeration.GetAttribute<EScreenLayerAttribute>();

			// Yields null when no ScreenManager is instantiated or the value has no layer
			// attribute, so callers must handle null.
			if (ScreenManager.IsInstantiated && lLayerName != null)
				return ScreenManager.Instance.GetLayerByName(lLayerName.m_Layer);

			return null;
		}
	}

	// Class to store informations about UI layers.
	[Serializable]
	public class LayerInfos
	{
		// Fields located in the class.
		public int							m_LayerID;
		public string						m_LayerName = string.Empty;
		public bool							m_InputOnTopOnly = true;
		public bool							m_BlockInputs = true;

		// Constructor.
		public LayerInfos(int aLayerId)
		{
			m_LayerID = aLayerId;
		}

		// Getters and Setters.
		public int LayerId {
			get { return m_LayerID; }
		}
	}

	// Class to store the list of all existing layers.
	public class LayerSettings : ScriptableObject
	{
		public List<LayerInfos>	m_Layers = new List<LayerInfos>();
	}
}
