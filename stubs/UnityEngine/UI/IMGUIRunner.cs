// Stand-in internals for IMGUI: runs OnGUI each frame (Layout, then a click's MouseDown/MouseUp, then Repaint) and takes `click LABEL` for its buttons.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStubs
{
	internal static class GUIPass
	{
		private static string s_PendingClick;
		private static HashSet<string> s_Clickable = new HashSet<string>();
		private static HashSet<string> s_LastClickable = new HashSet<string>();

		// Before drawing, the canvases are rebuilt; then the OnGUI passes run.
#pragma warning disable CA2255
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook()
		{
			EngineLoop.GUIPhase += UnityEngine.UI.CanvasUpdate.PerformUpdate;
			EngineLoop.GUIPhase += Run;
		}
#pragma warning restore CA2255

		// One GUI frame: every live OnGUI behaviour, pass after pass.
		private static void Run()
		{
			List<MonoBehaviour> behaviours = EngineLoop.LiveBehavioursWith("OnGUI").ToList();
			s_Clickable = new HashSet<string>();
			List<EventType> passes = new List<EventType> { EventType.Layout };
			if (s_PendingClick != null) { passes.Add(EventType.MouseDown); passes.Add(EventType.MouseUp); }
			passes.Add(EventType.Repaint);
			foreach (EventType pass in passes)
			{
				foreach (MonoBehaviour b in behaviours)
				{
					if (b == null || !b.isActiveAndEnabled) continue;
					Event.current = new Event { type = pass };
					Messages.Invoke(b, "OnGUI", null, false);
				}
			}
			Event.current = null;
			s_PendingClick = null;
			s_LastClickable = s_Clickable;
		}

		// A button with this text: true in the pass that delivers a click on it.
		internal static bool Pressed(string text)
		{
			if (text == null) return false;
			s_Clickable.Add(text);
			Event e = Event.current;
			if (e == null || e.type != EventType.MouseUp || s_PendingClick != text) return false;
			e.Use();
			s_PendingClick = null;
			return true;
		}

		internal static bool Click(string label)
		{
			if (!s_LastClickable.Contains(label)) return false;
			s_PendingClick = label;
			return true;
		}
	}

	// `click LABEL`: the IMGUI button (or toggle, grid cell) drawn last frame with that text.
	internal sealed class IMGUIInputDriver : IInputDriver
	{
		public bool Click(GameObject target) { return false; }
		public bool Type(GameObject target, string text) { return false; }
		public bool Submit(GameObject target) { return false; }
		public bool Drag(GameObject target, Vector2 delta) { return false; }
		public bool Key(string name) { return false; }
		public bool ClickLabel(string label) { return GUIPass.Click(label); }
	}
}
