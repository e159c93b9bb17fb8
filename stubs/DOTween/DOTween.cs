// Stand-in for DOTween's DG.Tweening.DOTween: creates tweens and sequences.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(getter, setter, endValue, duration, LerpFloat);
		}

		// Tweens only the alpha of a color.
		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(() => getter().a, x => { Color c = getter(); c.a = x; setter(c); }, endValue, duration, LerpFloat);
		}

		internal static float LerpFloat(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * t;
		}
	}
}
