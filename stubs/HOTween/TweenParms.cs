// Stand-in for HOTween's Holoville.HOTween.TweenParms: the fluent settings of one tween.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> m_Props = new List<KeyValuePair<string, object>>();
		internal EaseType m_Ease = EaseType.EaseOutQuad;
		internal bool m_AutoKill = true;
		internal UpdateType m_UpdateType = Holoville.HOTween.UpdateType.Update;
		internal TweenDelegate.TweenCallback m_OnComplete;
		internal TweenDelegate.TweenCallbackWParms m_OnCompleteWParms;
		internal object[] m_OnCompleteParms;

		// Tweens the field or property p_propName of the target to p_endVal.
		public TweenParms Prop(string p_propName, object p_endVal)
		{
			// Only an absolute end value is taken; HOTween's Prop also has overloads with an
			// isRelative flag or a plugin.
			m_Props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			m_Ease = p_easeType;
			return this;
		}

		public TweenParms AutoKill(bool p_active)
		{
			m_AutoKill = p_active;
			return this;
		}

		public TweenParms UpdateType(UpdateType p_updateType)
		{
			m_UpdateType = p_updateType;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			m_OnComplete = p_function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			m_OnCompleteWParms = p_function;
			m_OnCompleteParms = p_funcParms;
			return this;
		}
	}
}
