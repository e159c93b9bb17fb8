// Stand-in internals: Unity's player loop (scene roots, life cycle calls, frames, destroy queue, invokes).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStubs
{
	public static class EngineLoop
	{
		/// <summary>
		/// Frame hands this fixed step of 1/30 s (about 0.0333) to Time.Advance on every call. In
		/// Unity the frame time varies with the real frame rate.
		/// </summary>
		public const float FrameStep = 1f / 30f;

		private static readonly List<GameObject> s_Roots = new List<GameObject>();
		private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		private static readonly List<KeyValuePair<UnityEngine.Object, float>> s_DestroyQueue = new List<KeyValuePair<UnityEngine.Object, float>>();
		private class PendingInvoke { public MonoBehaviour Target; public string Method; public float At; public float Repeat; }
		private static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

		// Hooks for the other stand-ins (input, IMGUI) and the player.
		public static event Action FrameStarted;
		public static event Action GUIPhase;
		public static event Action FrameEnded;

		// Scene roots
		internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
		internal static int RootIndex(GameObject go) { return s_Roots.IndexOf(go); }
		public static IEnumerable<GameObject> Roots() { return s_Roots.Where(r => r.IsAlive).ToArray(); }
		public static IEnumerable<GameObject> AllSceneObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject root in Roots()) Collect(root.transform, result);
			return result;
		}
		private static void Collect(Transform t, List<GameObject> result)
		{
			result.Add(t.gameObject);
			foreach (Transform c in t.m_Children.ToArray()) Collect(c, result);
		}

		internal static void SetAssetFlag(GameObject go, bool isAsset)
		{
			go.m_IsAsset = isAsset;
			foreach (Transform c in go.transform.m_Children) SetAssetFlag(c.gameObject, isAsset);
		}

		// Life cycle
		internal static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || !c.IsAlive) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				if (!s_Behaviours.Contains(b)) s_Behaviours.Add(b);
				Messages.Invoke(b, "Awake", null, false);
			}
			if (b.m_Enabled && b.IsAlive && b.gameObject.activeInHierarchy) CallEnable(b);
		}

		internal static void CallEnable(Behaviour b)
		{
			if (b.m_OnEnableCalled) return;
			b.m_OnEnableCalled = true;
			Messages.Invoke(b, "OnEnable", null, false);
		}

		internal static void CallDisable(Behaviour b)
		{
			if (!b.m_OnEnableCalled) return;
			b.m_OnEnableCalled = false;
			Messages.Invoke(b, "OnDisable", null, false);
		}

		internal static void OnHierarchyActiveChanged(GameObject go, bool active)
		{
			if (go.m_IsAsset) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!c.IsAlive || go.activeInHierarchy != active) continue;
				Behaviour b = c as Behaviour;
				if (b == null) continue;
				if (active) Wake(b);
				else
				{
					CallDisable(b);
					if (b is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)b);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf && child.IsAlive) OnHierarchyActiveChanged(child.gameObject, active);
		}

		// Destruction
		internal static void QueueDestroy(UnityEngine.Object obj, float delay)
		{
			s_DestroyQueue.Add(new KeyValuePair<UnityEngine.Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(UnityEngine.Object obj)
		{
			if (!obj.IsAlive) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				else RemoveRoot(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
				return;
			}
			if (obj is ScriptableObject)
			{
				Messages.Invoke(obj, "OnDisable", null, false);
				Messages.Invoke(obj, "OnDestroy", null, false);
				ScriptableObject.s_Live.Remove((ScriptableObject)obj);
			}
			obj.OnDestroyedInternal();
		}

		private static void DestroyTree(GameObject go)
		{
			if (go.activeInHierarchy)
				foreach (Component c in go.m_Components.ToArray()) if (c is Behaviour) CallDisable((Behaviour)c);
			// As Unity: the object's OnDestroy calls run while its other components and its children are still there.
			foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c, false);
			foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.m_Components.ToArray()) c.OnDestroyedInternal();
			go.OnDestroyedInternal();
		}

		private static void DestroyComponent(Component c, bool aMarkDestroyed = true)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				CallDisable(b);
				if (b is MonoBehaviour) { Coroutines.StopAll((MonoBehaviour)b); CancelInvoke((MonoBehaviour)b, null); }
				if (b.m_Awoken) Messages.Invoke(b, "OnDestroy", null, false);
				s_Behaviours.Remove(b);
			}
			if (aMarkDestroyed) c.OnDestroyedInternal();
		}

		// Invokes
		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			s_Invokes.Add(new PendingInvoke { Target = target, Method = method, At = Time.time + delay, Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_Invokes.RemoveAll(i => ReferenceEquals(i.Target, target) && (method == null || i.Method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return s_Invokes.Any(i => ReferenceEquals(i.Target, target) && (method == null || i.Method == method));
		}

		// One frame
		public static void Frame()
		{
			Time.Advance(FrameStep);
			FrameStarted?.Invoke();
			Behaviour[] snapshot = s_Behaviours.ToArray();
			foreach (Behaviour b in snapshot)
			{
				if (b.m_Started || !b.IsAlive || !b.isActiveAndEnabled) continue;
				b.m_Started = true;
				Messages.Invoke(b, "Start", null, false);
			}
			foreach (Behaviour b in snapshot)
				if (b.m_Started && b.IsAlive && b.isActiveAndEnabled) Messages.Invoke(b, "FixedUpdate", null, false);
			foreach (Behaviour b in snapshot)
				if (b.m_Started && b.IsAlive && b.isActiveAndEnabled) Messages.Invoke(b, "Update", null, false);
			foreach (PendingInvoke i in s_Invokes.ToArray())
			{
				if (i.At > Time.time + 1e-5f || !s_Invokes.Contains(i)) continue;
				if (!i.Target.IsAlive) { s_Invokes.Remove(i); continue; }
				if (i.Repeat > 0f) i.At += i.Repeat; else s_Invokes.Remove(i);
				if (i.Target.isActiveAndEnabled || i.Repeat <= 0f) Messages.Invoke(i.Target, i.Method, null, false);
			}
			Coroutines.Tick(false);
			foreach (Behaviour b in snapshot)
				if (b.m_Started && b.IsAlive && b.isActiveAndEnabled) Messages.Invoke(b, "LateUpdate", null, false);
			GUIPhase?.Invoke();
			Coroutines.Tick(true);
			foreach (KeyValuePair<UnityEngine.Object, float> d in s_DestroyQueue.ToArray())
			{
				if (d.Value > Time.time + 1e-5f) continue;
				s_DestroyQueue.Remove(d);
				if (d.Key.IsAlive) DestroyNow(d.Key);
			}
			FrameEnded?.Invoke();
		}

		// The behaviours that implement a message, for the GUI phase.
		public static IEnumerable<MonoBehaviour> LiveBehavioursWith(string message)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (b is MonoBehaviour && b.IsAlive && b.isActiveAndEnabled && Messages.Has(b, message)) yield return (MonoBehaviour)b;
		}

		// Sends a message to every live behaviour (OnApplicationPause, OnApplicationQuit, OnLevelWasLoaded).
		public static void Broadcast(string message, object arg)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (b is MonoBehaviour && b.IsAlive && b.m_Awoken) Messages.Invoke(b, message, arg, arg != null);
		}

		public static void Quit() { Broadcast("OnApplicationQuit", null); }

		// The app sent to the background and back, as a device does: focus lost then paused; unpaused then focus back.
		public static void Pause(bool aPaused)
		{
			if (aPaused) { Broadcast("OnApplicationFocus", false); Broadcast("OnApplicationPause", true); }
			else { Broadcast("OnApplicationPause", false); Broadcast("OnApplicationFocus", true); }
		}

		// Destroys every object of the scene, DontDestroyOnLoad ones too, with what they had pending (for tests).
		public static void ResetScene()
		{
			foreach (GameObject root in Roots()) DestroyNow(root);
			s_DestroyQueue.Clear();
			s_Invokes.Clear();
			Coroutines.Clear();
		}

		// Clears the scene but for the objects kept with DontDestroyOnLoad.
		internal static void ClearScene()
		{
			foreach (GameObject root in Roots())
				if (!root.m_DontDestroyOnLoad) DestroyNow(root);
			Time.s_LevelLoadTime = Time.time;
		}
	}
}
