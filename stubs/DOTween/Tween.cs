// Stand-in for DOTween's DG.Tweening.Tween: the time line shared by tweeners and sequences (loops, ease, completion).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal float m_Duration;
		internal int m_Loops = 1;
		internal LoopType m_LoopType = LoopType.Restart;
		internal Ease m_Ease;
		internal float m_Overshoot = EaseManager.DefaultOvershoot;
		internal bool m_AutoKill = true;
		internal bool m_Active = true;
		internal bool m_Complete;
		internal bool m_Sequenced;
		internal float m_Elapsed;
		internal object m_Target;
		internal TweenCallback m_OnComplete;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Tween(Ease aEase)
		{
			m_Ease = aEase;
			TweenManager.Add(this);
		}

		internal float FullDuration
		{
			get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; }
		}

		internal bool IsBackwards(int aLoop)
		{
			return m_LoopType == LoopType.Yoyo && aLoop % 2 == 1;
		}

		// Renders the tween at a position on its whole time line (all loops) and completes it at the end.
		internal void Goto(float aPosition)
		{
			float full = FullDuration;
			if (aPosition > full) aPosition = full;
			if (aPosition < 0f) aPosition = 0f;
			int loop;
			float position;
			if (m_Duration <= 0f)
			{
				loop = m_Loops < 0 ? 0 : Math.Max(m_Loops, 1) - 1;
				position = 0f;
			}
			else
			{
				loop = (int)(aPosition / m_Duration);
				position = aPosition - loop * m_Duration;
				if (loop > 0 && position <= 0f)
				{
					loop--;
					position = m_Duration;
				}
			}
			ApplyLoop(loop, position);
			if (aPosition >= full && !m_Complete)
			{
				m_Complete = true;
				TweenManager.Callback(m_OnComplete);
				TweenManager.ReleaseWaiters(this);
			}
		}

		// Renders one loop at a position in [0, duration].
		internal abstract void ApplyLoop(int aLoop, float aPosition);

		// Back to the start, as a restarting loop of the parent sequence wants it.
		internal abstract void Rewind();
	}
}
