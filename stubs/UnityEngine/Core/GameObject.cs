// Stand-in for UnityEngine.GameObject: components, activation, tags, layers, lookup and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityStubs;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		private string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_IsAsset = isAsset;
			AddComponentInternal(new Transform(), false);
			if (!isAsset) EngineLoop.AddRoot(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept. Unity accepts only layers 0 to 31 and logs an error for other values.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag and matched in CompareTag and the tag finders. Unity only
		/// accepts tags defined in the project's tag list and reports an error for others.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_IsAsset || m_Destroyed || !m_ActiveSelf) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool isStatic { get; set; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) EngineLoop.OnHierarchyActiveChanged(this, now);
		}

		// Components
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			if (c is Transform) { ReplaceTransform((Transform)c); return c; }
			return AddComponentInternal(c, true);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponentInternal(Component c, bool wake)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (wake && activeInHierarchy) EngineLoop.Wake(c);
			return c;
		}

		internal void ReplaceTransform(Transform t)
		{
			Transform old = transform;
			t.m_GameObject = this;
			t.CopyFrom(old);
			m_Components[0] = t;
		}

		public Component GetComponent(Type type) { return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && c.IsAlive); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return m_Components.FirstOrDefault(c => c.GetType().Name == type && c.IsAlive); }
		public Component[] GetComponents(Type type) { return m_Components.Where(c => type.IsInstanceOfType(c) && c.IsAlive).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(this, type, includeInactive, result, true);
			return result.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> result, bool first)
		{
			if (!includeInactive && !go.m_IsAsset && !go.activeInHierarchy) return;
			if (!includeInactive && go.m_IsAsset && !go.m_ActiveSelf) return;
			result.AddRange(go.GetComponents(type));
			foreach (Transform child in go.transform.m_Children.ToArray()) CollectInChildren(child.gameObject, type, includeInactive, result, false);
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		/// <summary>
		/// includeInactive is ignored. Components on inactive objects up the parent chain are
		/// always returned, whereas in Unity a false value leaves them out.
		/// </summary>
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			List<Component> result = new List<Component>();
			for (Transform t = transform; t != null; t = t.parent) result.AddRange(t.gameObject.GetComponents(type));
			return result.ToArray();
		}
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent(typeof(T)).Cast<T>().ToArray(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

		// Lookup
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string trimmed = name.TrimStart('/');
				int slash = trimmed.IndexOf('/');
				string rootName = slash < 0 ? trimmed : trimmed.Substring(0, slash);
				foreach (GameObject root in EngineLoop.Roots())
				{
					if (root.name != rootName || !root.activeInHierarchy) continue;
					if (slash < 0) return root;
					Transform t = root.transform.Find(trimmed.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return EngineLoop.AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return EngineLoop.AllSceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.AllSceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		// Messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour && c.IsAlive) received |= Messages.Invoke(c, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			// Each level sends with DontRequireReceiver and passes options down unchanged, so a
			// broadcast that reaches no receiver logs nothing. Unity logs an error in that case
			// when RequireReceiver is given.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, options);
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// options is ignored, so no error is logged when no object in the chain has a
			// receiver. Unity logs one under RequireReceiver.
			for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		internal override void OnDestroyedInternal()
		{
			base.OnDestroyedInternal();
			foreach (Component c in m_Components) c.m_Destroyed = true;
		}
	}
}
