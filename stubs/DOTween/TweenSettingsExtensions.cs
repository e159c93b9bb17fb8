// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: the chained settings of tweens and sequences.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.m_Ease = ease;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			t.m_Ease = ease;
			t.m_Overshoot = overshoot;
			return t;
		}

		/// <summary>
		/// Loops below -1 stay as given (still endless here, as any negative count is), where
		/// DOTween sets them to -1; zero becomes one in both.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.m_Loops = loops == 0 ? 1 : loops;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.m_Loops = loops == 0 ? 1 : loops;
			t.m_LoopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_OnComplete = action;
			return t;
		}

		public static T From<T>(this T t) where T : Tweener
		{
			t.SetFrom();
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Insert(s.m_Duration, t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Insert(s.m_LastInsertTime, t);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.InsertCallback(s.m_Duration, callback);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.m_Duration += interval;
			return s;
		}
	}
}
