// Stand-in internals for the player: prints the scene (`screen`) and finds objects by path.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace UnityStubs
{
	public static class ScreenDump
	{
		// The active objects, indented, with what their components show (labels, inputs, buttons, toggles).
		public static string Print()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in EngineLoop.Roots()) Print(root.transform, 0, sb);
			return sb.ToString();
		}

		private static void Print(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy) return;
			sb.Append(' ', depth * 2).Append(t.name);
			string described = string.Join(" ", t.gameObject.m_Components.Where(c => c.IsAlive && (!(c is Behaviour) || ((Behaviour)c).enabled)).Select(c => c.DescribeForScreen()).Where(d => !string.IsNullOrEmpty(d)));
			if (described.Length > 0) sb.Append("  ").Append(described);
			if (OutOfView(t)) sb.Append("  (out of view)");
			sb.AppendLine();
			foreach (Transform c in t.m_Children.ToArray()) Print(c, depth + 1, sb);
		}

		// Outside the view of the camera drawing it: the camera beside it or beside its nearest parent that has one (a
		// list's own camera, fitted to the list's part of the screen, draws the list's items).
		private static bool OutOfView(Transform t)
		{
			for (Transform p = t.parent; p != null; p = p.parent)
				foreach (Transform c in p.m_Children)
				{
					Camera cam = c.GetComponent<Camera>();
					if (cam == null) continue;
					Vector3 v = cam.WorldToViewportPoint(t.position);
					return v.x < 0f || v.x > 1f || v.y < 0f || v.y > 1f;
				}
			return false;
		}

		// An active object by its path from a root ("UI Root/Panel/Button"), or else by its name.
		public static GameObject Find(string path)
		{
			GameObject byPath = GameObject.Find(path.StartsWith("/") ? path : "/" + path);
			if (byPath != null) return byPath;
			string name = path.Split('/').Last();
			return EngineLoop.AllSceneObjects().LastOrDefault(g => g.name == name && g.activeInHierarchy && (path.IndexOf('/') < 0 || PathOf(g).EndsWith(path)));
		}

		public static string PathOf(GameObject go)
		{
			string p = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
			return p;
		}
	}
}
