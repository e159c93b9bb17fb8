/*
 * Resolves the screen config entry for a game screen by matching the enum value's name in the
 * inspector-assigned list; Init does nothing.
 */
using System;

using BelmeZa;

using UnityEngine;

[AllalorManager]
public class UIManager : MonoSingleton<UIManager>
{
	public RDataWithLayerListConfig m_ScreensRDataList;

	#region Memory management

	protected override void OnDestroy()
	{
		m_ScreensRDataList = null;

		base.OnDestroy();
	}

	#endregion

	protected override void Init()
	{
	}

	public RDataWithLayer GetData(EScreens.Game aGameUIType)
	{
		return m_ScreensRDataList.GetRDataWithName(aGameUIType.ToString());
	}
}
