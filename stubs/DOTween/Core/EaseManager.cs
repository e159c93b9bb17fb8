// Stand-in for DOTween's DG.Tweening.Core.Easing.EaseManager: the ease equations (Robert Penner's), normalized.
namespace DG.Tweening.Core
{
	internal static class EaseManager
	{
		internal const float DefaultOvershoot = 1.70158f;

		// Eased progress for a linear progress t in [0, 1].
		internal static float Evaluate(Ease aEase, float t, float aOvershoot)
		{
			switch (aEase)
			{
				case Ease.Linear: return t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.OutBack: t -= 1f; return t * t * ((aOvershoot + 1f) * t + aOvershoot) + 1f;
				// Other eases run linear here, unlike DOTween.
				default: return t;
			}
		}
	}
}
