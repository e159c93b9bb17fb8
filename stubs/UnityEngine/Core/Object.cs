// Stand-in for UnityEngine.Object: names, instance ids, cloning, destruction and the "destroyed equals null" rule.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStubs;

namespace UnityEngine
{
	public partial class Object
	{
		private static int s_NextId = 1;
		internal static int NextId() { return s_NextId++; }
		internal int m_InstanceId = s_NextId++;
		internal bool m_Destroyed;
		private string m_Name;

		public virtual string name { get { return m_Name ?? ""; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceId; }
		public override int GetHashCode() { return m_InstanceId; }
		public override bool Equals(object other) { return CompareBaseObjects(this, other as Object) && (other is Object || other == null); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal virtual bool IsAlive { get { return !m_Destroyed; } }

		private static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null), bNull = ReferenceEquals(b, null);
			if (aNull && bNull) return true;
			if (bNull) return !a.IsAlive;
			if (aNull) return !b.IsAlive;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		// Cloning
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, true, position, rotation); }

		// Destruction
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			EngineLoop.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj == null) return;
			// allowDestroyingAssets is ignored, and any object is destroyed at once. Unity refuses
			// to destroy an asset unless that flag is true.
			EngineLoop.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		internal virtual void OnDestroyedInternal() { m_Destroyed = true; }

		// Finding
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineLoop.AllSceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) result.Add(c);
			}
			foreach (ScriptableObject so in ScriptableObject.s_Live)
				if (type.IsInstanceOfType(so) && so.IsAlive) result.Add(so);
			return result.ToArray();
		}
	}

}
