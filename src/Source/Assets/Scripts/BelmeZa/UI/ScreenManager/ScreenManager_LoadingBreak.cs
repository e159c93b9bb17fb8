/*
 * Holds a screen's data, its arguments and a callback that takes a UIScreen, stored together as
 * one object.
 */
using System;

namespace BelmeZa
{
	internal class LoadingBreakData
	{
		public RData					m_Screen;
		public object					m_Args;
		/// <summary>
		/// Callback that is given a UIScreen.
		/// </summary>
		public Action<UIScreen>			m_Callback;

		public LoadingBreakData(RData aScreen, object aArgs, Action<UIScreen> aCallback)
		{
			m_Screen = aScreen;
			m_Args   = aArgs;
			m_Callback = aCallback;
		}
	}
}
