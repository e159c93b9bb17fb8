// Stand-in for HOTween's Holoville.HOTween.Core.Easing equations (Robert Penner's), as normalized curves.
using System;

namespace Holoville.HOTween
{
	internal static class Easing
	{
		private const float BackOvershoot = 1.70158f;

		// Eased progress for a linear progress t in [0, 1].
		internal static float Evaluate(EaseType aEase, float t)
		{
			switch (aEase)
			{
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return -t * (t - 2f);
				case EaseType.EaseInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
				case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case EaseType.EaseOutBack: t -= 1f; return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
				// Eases not handled here stay linear, unlike HOTween.
				default: return t;
			}
		}
	}
}
