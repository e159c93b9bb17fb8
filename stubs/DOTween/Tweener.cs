// Stand-in for DOTween's DG.Tweening.Tweener and DG.Tweening.Core.TweenerCore: a value moved through a getter/setter.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public abstract class Tweener : Tween
	{
		internal bool m_StartupDone;

		internal Tweener() : base(Ease.OutQuad) { }

		// Turns the tween into a FROM tween: the current value becomes the end and the target jumps to aFrom.
		internal abstract void SetFrom();
	}
}

namespace DG.Tweening.Core
{
	internal sealed class TweenerCore<T> : Tweener
	{
		private readonly DOGetter<T> m_Getter;
		private readonly DOSetter<T> m_Setter;
		private readonly Func<T, T, float, T> m_LerpUnclamped;
		private T m_Start;
		private T m_End;

		internal TweenerCore(DOGetter<T> aGetter, DOSetter<T> aSetter, T aEndValue, float aDuration, Func<T, T, float, T> aLerpUnclamped)
		{
			m_Getter = aGetter;
			m_Setter = aSetter;
			m_End = aEndValue;
			m_Duration = aDuration;
			m_LerpUnclamped = aLerpUnclamped;
		}

		internal override void SetFrom()
		{
			T from = m_End;
			m_End = m_Getter();
			m_Start = from;
			m_StartupDone = true;
			m_Setter(m_Start);
		}

		internal override void ApplyLoop(int aLoop, float aPosition)
		{
			if (!m_StartupDone)
			{
				m_StartupDone = true;
				m_Start = m_Getter();
			}
			if (IsBackwards(aLoop)) aPosition = m_Duration - aPosition;
			float eased = m_Duration > 0f ? EaseManager.Evaluate(m_Ease, aPosition / m_Duration, m_Overshoot) : 1f;
			float loopOffset = m_LoopType == LoopType.Incremental ? aLoop : 0;
			m_Setter(m_LerpUnclamped(m_Start, m_End, loopOffset + eased));
		}

		internal override void Rewind()
		{
			m_Complete = false;
			if (m_StartupDone) m_Setter(m_Start);
		}
	}
}
