using System;
using UnityEngine;

using ObreVik;

namespace BelmeZa
{
	/// <summary>
	/// Custom attribute for an enum type, using RData
	/// 
	/// How to use :
	/// 
	/// public enum MyENumWithRData
	/// {
	///		[ERData("Prefabs/Others", "EvModel_RoundWall_A", typeof(Transform))]
	///		RoundWall_A,
	///		[ERData("Prefabs/Others", "EvModel_RoundWall_B", typeof(Transform))]
	///		RoundWall_B
	/// }
	/// </summary>
	public class ERDataAttribute : Attribute
	{
		public RData mRData;
		/// <summary>
		/// The RData is built when the attribute instance is created, so its GUID lookup runs then.
		/// </summary>
		public ERDataAttribute(string aPath, string aName, Type aType)
		{
			mRData = new RData(aPath, aName, aType);
		}
	}

	public static class ERDataUtil
	{
		/// <summary>
		/// Returns null when the enum value has no ERData attribute.
		/// </summary>
		public static RData ToRData(this Enum aEnumeration)
		{
			ERDataAttribute attribute = aEnumeration.GetAttribute<ERDataAttribute>();
			return attribute != null ? attribute.mRData : null;
		}
	}
}
