/*
 * Turns an experience total into level text using InventoryModule's level lookup.
 */
using UnityEngine;
using BelmeZa;

public class LevelUtil
{
	public static string FormatUserLevelFromExperience(int aUserExperience)
	{
		return MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(aUserExperience).ToString();
	}
}
