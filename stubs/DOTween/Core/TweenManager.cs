// Stand-in for DOTween's DG.Tweening.Core.TweenManager: steps the running tweens each frame of the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStubs;

namespace DG.Tweening.Core
{
	internal static class TweenManager
	{
		private static readonly List<Tween> s_Tweens = new List<Tween>();

		static TweenManager()
		{
			EngineLoop.FrameStarted += Update;
		}

		internal static void Add(Tween aTween)
		{
			s_Tweens.Add(aTween);
		}

		// A tween put in a sequence is run by the sequence from then on.
		internal static void Nest(Tween aTween)
		{
			aTween.m_Sequenced = true;
			s_Tweens.Remove(aTween);
		}

		internal static void Kill(Tween aTween)
		{
			if (!aTween.m_Active) return;
			aTween.m_Active = false;
			s_Tweens.Remove(aTween);
			Sequence sequence = aTween as Sequence;
			if (sequence != null)
				foreach (Sequence.Item item in sequence.m_Items)
					if (item.m_Tween != null) Kill(item.m_Tween);
			ReleaseWaiters(aTween);
		}

		internal static void ReleaseWaiters(Tween aTween)
		{
			foreach (Coroutine waiter in aTween.m_Waiters) waiter.m_Finished = true;
			aTween.m_Waiters.Clear();
		}

		// Callbacks that throw are logged and the tween goes on, as DOTween's safe mode does.
		internal static void Callback(TweenCallback aCallback)
		{
			if (aCallback == null) return;
			try { aCallback(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		private static void Update()
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.m_Active || t.m_Complete) continue;
				if (t.m_Target is UnityEngine.Object && (UnityEngine.Object)t.m_Target == null)
				{
					Kill(t);
					continue;
				}
				// Advances by Time.deltaTime alone; DOTween also applies its own timeScale and
				// each tween's.
				t.m_Elapsed += Time.deltaTime;
				try { t.Goto(t.m_Elapsed); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Kill(t);
					continue;
				}
				if (t.m_Complete && t.m_AutoKill) Kill(t);
			}
		}
	}
}
