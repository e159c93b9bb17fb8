// Stand-in for HOTween's Holoville.HOTween.Tweener: one tween moving fields/properties of a target over time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		// One tweened field or property.
		private class PropTween
		{
			public PropertyInfo m_Property;
			public FieldInfo m_Field;
			public Type m_Type;
			public object m_End;
			public object m_Start;
		}

		internal readonly object m_Target;
		internal readonly float m_Duration;
		internal readonly TweenParms m_Parms;
		internal float m_Elapsed;
		internal bool m_Started;
		internal bool m_Complete;
		internal bool m_Killed;
		private readonly List<PropTween> m_Props = new List<PropTween>();

		internal Tweener(object aTarget, float aDuration, TweenParms aParms)
		{
			m_Target = aTarget;
			m_Duration = aDuration;
			m_Parms = aParms;
			Type targetType = aTarget.GetType();
			foreach (KeyValuePair<string, object> prop in aParms.m_Props)
			{
				PropTween p = new PropTween { m_End = prop.Value };
				// The most derived member of that name (a property may hide one of its base class).
				for (Type type = targetType; type != null && p.m_Type == null; type = type.BaseType)
				{
					p.m_Property = type.GetProperty(prop.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
					if (p.m_Property != null && p.m_Property.CanRead && p.m_Property.CanWrite) p.m_Type = p.m_Property.PropertyType;
					else
					{
						p.m_Property = null;
						p.m_Field = type.GetField(prop.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
						if (p.m_Field != null) p.m_Type = p.m_Field.FieldType;
					}
				}
				if (p.m_Type == null)
				{
					Debug.LogWarning("HOTween : the property \"" + prop.Key + "\" of " + targetType.Name + " doesn't exist or is not public");
					continue;
				}
				if (!CanTween(p.m_Type))
				{
					Debug.LogWarning("HOTween : no plugin for the property \"" + prop.Key + "\" of type " + p.m_Type.Name);
					continue;
				}
				m_Props.Add(p);
			}
		}

		internal bool IsTargetDestroyed
		{
			get { return m_Target is UnityEngine.Object && (UnityEngine.Object)m_Target == null; }
		}

		// Advances by aDeltaTime; returns true when the tween has reached its end.
		internal bool Step(float aDeltaTime)
		{
			if (!m_Started)
			{
				m_Started = true;
				foreach (PropTween p in m_Props) p.m_Start = GetValue(p);
			}
			m_Elapsed += aDeltaTime;
			if (m_Elapsed >= m_Duration) m_Elapsed = m_Duration;
			float factor = m_Duration > 0f ? Easing.Evaluate(m_Parms.m_Ease, m_Elapsed / m_Duration) : 1f;
			foreach (PropTween p in m_Props)
			{
				object value = m_Elapsed >= m_Duration ? Convert(p.m_Type, p.m_End) : Lerp(p.m_Type, p.m_Start, p.m_End, factor);
				if (p.m_Property != null) p.m_Property.SetValue(m_Target, value, null);
				else p.m_Field.SetValue(m_Target, value);
			}
			return m_Elapsed >= m_Duration;
		}

		private object GetValue(PropTween p)
		{
			return p.m_Property != null ? p.m_Property.GetValue(m_Target, null) : p.m_Field.GetValue(m_Target);
		}

		private static bool CanTween(Type aType)
		{
			// Only these five types tween here; HOTween's plugins also handle types such as
			// Quaternion, Vector4, Rect and string, which this stub warns about and skips.
			return aType == typeof(float) || aType == typeof(int) || aType == typeof(Vector2) || aType == typeof(Vector3) || aType == typeof(Color);
		}

		// The end value as the member's type (numbers may be given as int or float).
		private static object Convert(Type aType, object aValue)
		{
			if (aType == typeof(float)) return System.Convert.ToSingle(aValue);
			if (aType == typeof(int)) return (int)Math.Round(System.Convert.ToDouble(aValue));
			return aValue;
		}

		private static object Lerp(Type aType, object aStart, object aEnd, float t)
		{
			if (aType == typeof(float) || aType == typeof(int))
			{
				float a = System.Convert.ToSingle(aStart);
				float b = System.Convert.ToSingle(aEnd);
				float v = a + (b - a) * t;
				if (aType == typeof(int)) return (int)Math.Round(v);
				return v;
			}
			if (aType == typeof(Vector3))
			{
				Vector3 a = (Vector3)aStart;
				Vector3 b = (Vector3)aEnd;
				return a + (b - a) * t;
			}
			if (aType == typeof(Vector2))
			{
				Vector2 a = (Vector2)aStart;
				Vector2 b = (Vector2)aEnd;
				return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
			}
			Color ca = (Color)aStart;
			Color cb = (Color)aEnd;
			return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
		}
	}
}
