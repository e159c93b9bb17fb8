/*
 * Extension method that returns every BaseRaycaster on a component's GameObject and its children.
 * Each call runs a fresh search, without the caching that UIScreen.BaseRaycasters uses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
	public static class UIScreenExtensions
	{
		public static IEnumerable<MonoBehaviour> GetBaseRaycasters(this UnityBehaviour aScreen)
		{
			return aScreen.gameObject.GetComponentsInChildren<BaseRaycaster>();
		}
	}
}
