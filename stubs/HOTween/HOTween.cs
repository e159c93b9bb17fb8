// Stand-in for HOTween's Holoville.HOTween.HOTween: creates tweens and steps them each frame of the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStubs;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		private static readonly List<Tweener> s_Tweens = new List<Tweener>();

		static HOTween()
		{
			EngineLoop.FrameStarted += () => Step(UpdateType.Update);
			EngineLoop.FrameEnded += () => Step(UpdateType.LateUpdate);
		}

		// Tweens the given fields/properties of p_target from their current values to the ones in p_parms.
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			if (p_target == null) return null;
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			s_Tweens.Add(tweener);
			return tweener;
		}

		// Kills every tween of p_target without completing it; returns how many were killed.
		public static int Kill(object p_target)
		{
			int count = 0;
			foreach (Tweener t in s_Tweens.ToArray())
			{
				if (!ReferenceEquals(t.m_Target, p_target)) continue;
				t.m_Killed = true;
				s_Tweens.Remove(t);
				count++;
			}
			return count;
		}

		private static void Step(UpdateType aUpdateType)
		{
			foreach (Tweener t in s_Tweens.ToArray())
			{
				if (t.m_Killed || t.m_Complete || t.m_Parms.m_UpdateType != aUpdateType) continue;
				if (t.IsTargetDestroyed)
				{
					t.m_Killed = true;
					s_Tweens.Remove(t);
					continue;
				}
				bool done;
				try { done = t.Step(Time.deltaTime); }
				catch (Exception e)
				{
					Debug.LogException(e);
					t.m_Killed = true;
					s_Tweens.Remove(t);
					continue;
				}
				if (!done) continue;
				t.m_Complete = true;
				if (t.m_Parms.m_AutoKill)
				{
					t.m_Killed = true;
					s_Tweens.Remove(t);
				}
				try
				{
					if (t.m_Parms.m_OnComplete != null) t.m_Parms.m_OnComplete();
					if (t.m_Parms.m_OnCompleteWParms != null) t.m_Parms.m_OnCompleteWParms(new TweenEvent(t.m_Parms.m_OnCompleteParms));
				}
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
