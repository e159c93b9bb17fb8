// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: the Transform shortcuts the game calls.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Tweener t = new TweenerCore<Vector3>(() => target.localScale, x => target.localScale = x, endValue, duration, DOTween.LerpVector3);
			t.m_Target = target;
			return t;
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			Tweener t = new TweenerCore<float>(() => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, DOTween.LerpFloat);
			t.m_Target = target;
			return t;
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			Tweener t = new TweenerCore<float>(() => target.localScale.y, x => { Vector3 s = target.localScale; s.y = x; target.localScale = s; }, endValue, duration, DOTween.LerpFloat);
			t.m_Target = target;
			return t;
		}

		/// <summary>
		/// There is no snapping argument here, unlike DOTween's DOLocalMoveX, which can round the
		/// moved value to whole numbers.
		/// </summary>
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			Tweener t = new TweenerCore<float>(() => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, DOTween.LerpFloat);
			t.m_Target = target;
			return t;
		}
	}
}
