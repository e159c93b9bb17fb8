// Stand-in internals: Instantiate's deep copy, carrying the serialized fields as Unity does, references remapped into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityStubs
{
	internal static class Cloner
	{
		private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static UnityEngine.Object Clone(UnityEngine.Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return CloneAsset(original);

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CreateTree(srcGo, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform && pair.Key.GetType() == typeof(Transform)))
					CopyFields(pair.Key, pair.Value, map, 0);
			copy.name = srcGo.name + "(Clone)";
			EngineLoop.SetAssetFlag(copy, false);
			Transform t = copy.transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				if (parent.gameObject.m_IsAsset) EngineLoop.SetAssetFlag(copy, true);
				if (worldStays && !position.HasValue) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
			}
			else EngineLoop.AddRoot(copy);
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			if (copy.activeInHierarchy) EngineLoop.OnHierarchyActiveChanged(copy, true);
			return original is GameObject ? copy : (UnityEngine.Object)map[original];
		}

		private static GameObject CreateTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform;
			if (st.GetType() != typeof(Transform)) go.ReplaceTransform((Transform)CreateInstance(st.GetType()));
			go.transform.localPosition = st.localPosition;
			go.transform.localRotation = st.localRotation;
			go.transform.localScale = st.localScale;
			RectTransform rt = go.transform as RectTransform;
			if (rt != null && st is RectTransform)
			{
				RectTransform srt = (RectTransform)st;
				rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot; rt.sizeDelta = srt.sizeDelta;
			}
			map[st] = go.transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || !c.IsAlive) continue;
				Component nc = (Component)CreateInstance(c.GetType());
				if (c is Behaviour) ((Behaviour)nc).m_Enabled = ((Behaviour)c).m_Enabled;
				go.AddComponentInternal(nc, false);
				map[c] = nc;
			}
			foreach (Transform child in st.m_Children)
			{
				if (!child.IsAlive) continue;
				GameObject cc = CreateTree(child.gameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		private static UnityEngine.Object CloneAsset(UnityEngine.Object original)
		{
			UnityEngine.Object copy;
			if (original is ScriptableObject)
			{
				copy = (UnityEngine.Object)CreateInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
				copy.name = original.name + "(Clone)";
				Messages.Invoke(copy, "Awake", null, false);
				Messages.Invoke(copy, "OnEnable", null, false);
				return copy;
			}
			copy = (UnityEngine.Object)s_MemberwiseClone.Invoke(original, null);
			copy.m_InstanceId = UnityEngine.Object.NextId();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal static object CreateInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// Unity's rule: public or [SerializeField], not static, readonly, const or [NonSerialized].
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(UnityEngine.Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.Name.Contains("<")) continue;
					yield return f;
				}
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(UnityEngine.Object).IsAssignableFrom(t)) return true;
			// Arrays and List<T> are judged only by their element type. So a nested collection
			// such as int[][] or List<List<int>> counts as serializable and is deep-copied here,
			// while Unity's serializer does not store a collection of collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
			if (t.IsGenericType && !t.IsSerializable) return false;
			return t.IsSerializable;
		}

		private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			if (src is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)src).OnBeforeSerialize();
			CopySerialized(src, dst, map, depth);
			if (dst is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)dst).OnAfterDeserialize();
		}

		private static void CopySerialized(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				if (!IsSerializable(f.FieldType)) continue;
				f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
			}
		}

		private static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (v is UnityEngine.Object)
			{
				object mapped;
				return map.TryGetValue(v, out mapped) ? mapped : v;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (depth > 10) return null;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList && t.IsGenericType)
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CloneValue(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (!IsSerializable(t)) return v;
			object copy = CreateInstance(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
