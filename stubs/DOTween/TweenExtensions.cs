// Stand-in for DOTween's DG.Tweening.TweenExtensions: control of a running tween.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenExtensions
	{
		// A yield instruction that waits until the tween completes or is killed.
		public static YieldInstruction WaitForCompletion(this Tween t)
		{
			Coroutine waiter = new Coroutine();
			if (!t.m_Active || t.m_Complete) waiter.m_Finished = true;
			else t.m_Waiters.Add(waiter);
			return waiter;
		}
	}
}
