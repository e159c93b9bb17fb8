/*
 * Loading screen driven by callbacks that InitInfos receives. When the intro finishes, it calls
 * the ready callback once. If m_WaitForLoadingAnswer is false, it waits m_DefaultLoadingTime and
 * then calls EndLoading. EndLoading and BreakAndGoTo both consume the continuation callback, which
 * can run at most once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	public class UIScreenLoading : UIScreen
	{
		private Action<RData, object, Action<UIScreen>>	m_OnScreenLoaded;
		private Action<UIScreenLoading>					m_OnReady;

		public RData m_PreviousScreen = null;
		public RData m_NextScreen = null;
		public bool m_WaitForLoadingAnswer = true;
		public float m_DefaultLoadingTime = 2;

		public override void InitInfos(object aInfos)
		{
			base.InitInfos(aInfos);

			object[] options = aInfos as object[];
			// The array must hold exactly four items in this order: ready callback, continuation,
			// previous screen, next screen. A wrong element type throws when cast. Any other
			// length only logs, and the fields keep their earlier values.
			if (options != null && options.Length == 4)
			{
				m_OnReady	= (Action<UIScreenLoading>)					options[0];
				m_OnScreenLoaded = (Action<RData, object, Action<UIScreen>>)options[1];
				m_PreviousScreen = (RData)									options[2];
				m_NextScreen = (RData)										options[3];

			}
			else
			{
				Debug.LogError("[UIScreenLoading.InitInfos] Argument needed is : object[] {System.Action<UIScreenLoading>, System.Action}");
			}
		}

		protected override void OnAnimationDoneCall(bool aIsIntro)
		{
			base.OnAnimationDoneCall(aIsIntro);

			// Outro completion is ignored, so only the end of the intro drives loading.
			if (!aIsIntro)
				return;

			if (m_OnReady != null)
			{
				m_OnReady(this);
				// The callback is cleared after use, so a replayed intro does not signal ready
				// again.
				m_OnReady = null;
			}
			else if (m_WaitForLoadingAnswer)
			{
				Debug.LogWarning("[UIScreenLoading] A UIScreenLoading has been instantiated but noboby is listening ScreenManager.OnLoadingScreenLoaded " +
				                 "Be sure to listen this event in order to continue LoadingScreen process when the loading is finished.");
			}
			 
			// In timed mode the ready callback, if any, still fires first, and then the timer
			// starts.
			if (!m_WaitForLoadingAnswer)
				this.StartCoroutineAdvanced(WaitAndLoadNextScene());
		}

		private IEnumerator WaitAndLoadNextScene()
		{
			yield return new WaitForSeconds(m_DefaultLoadingTime);

			EndLoading();
		}

		public virtual void EndLoading()
		{
			if (m_OnScreenLoaded == null)
				return;

			// The continuation is copied and cleared before it is invoked. A re-entrant EndLoading
			// or BreakAndGoTo made from inside the callback then returns early.
			Action<RData, object, Action<UIScreen>> OnScreenLoaded = m_OnScreenLoaded;
			m_OnScreenLoaded = null;

			// All arguments are passed as null here, unlike BreakAndGoTo, which passes the target
			// screen, its infos and its callback.
			OnScreenLoaded(null, null, null);
		}

		public virtual void BreakAndGoTo(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
		{
			if (m_OnScreenLoaded == null)
				return;

			Action<RData, object, Action<UIScreen>> OnScreenLoaded = m_OnScreenLoaded;
			m_OnScreenLoaded = null;

			OnScreenLoaded(aScreen, aScreenInfos, aCallback);
		}
	}
}
