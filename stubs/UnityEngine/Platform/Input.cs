// Stand-in for UnityEngine.Input and UnityEngine.Touch: keys, mouse and touch state of the current frame, fed by the
// player's commands (key NAME, and the taps and drags the UI input drivers pass on to UnityStubs.PointerInput).
using System.Collections.Generic;
using UnityEngine;
using UnityStubs;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return KeyboardState.Down(key); }
		public static bool GetKeyDown(KeyCode key) { return KeyboardState.Down(key); }

		// Button 0 is the finger (Unity turns the first touch into the left mouse button).
		public static bool GetMouseButton(int button) { return button == 0 && PointerInput.s_Phase.HasValue && PointerInput.s_Phase != TouchPhase.Ended; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && PointerInput.s_Phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && PointerInput.s_Phase == TouchPhase.Ended; }
		public static Vector3 mousePosition { get { return new Vector3(PointerInput.s_Position.x, PointerInput.s_Position.y, 0f); } }

		public static Touch[] touches { get { return PointerInput.s_Phase.HasValue ? new[] { PointerInput.CurrentTouch() } : new Touch[0]; } }
	}
}

namespace UnityStubs
{
	// Keys pressed by the player's `key NAME`: down (and held) during the next frame only.
	internal static class KeyboardState
	{
		private static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		private static bool s_Hooked;

		internal static void Press(KeyCode key)
		{
			Hook();
			s_Pending.Add(key);
		}

		internal static bool Down(KeyCode key) { return s_Down.Contains(key); }

		private static void Hook()
		{
			if (s_Hooked) return;
			s_Hooked = true;
			EngineLoop.FrameStarted += OnFrameStarted;
		}

		private static void OnFrameStarted()
		{
			s_Down = new HashSet<KeyCode>(s_Pending);
			s_Pending.Clear();
		}
	}

	// The one finger of the player: a tap or a drag is a queue of frames (Began, Moved..., Ended), one taken at the
	// start of each frame. The UI input drivers queue them where they deliver a click or a drag.
	public static class PointerInput
	{
		private struct Step { public TouchPhase Phase; public Vector2 Position; }
		private static readonly Queue<Step> s_Steps = new Queue<Step>();
		internal static TouchPhase? s_Phase;
		internal static Vector2 s_Position = new Vector2(Screen.width / 2f, Screen.height / 2f);
		private static bool s_Hooked;

		// Frames a drag takes to move from its start to its end.
		public const int DragFrames = 5;

		// Where an object is on the screen: the UI stand-ins may add a way to find it (the first answer wins); else
		// where the deepest camera that sees its layer shows it; else the middle of the screen.
		public static readonly List<System.Func<GameObject, Vector2?>> Locators = new List<System.Func<GameObject, Vector2?>>();

		public static Vector2 ScreenPositionOf(GameObject target)
		{
			foreach (System.Func<GameObject, Vector2?> locate in Locators)
			{
				Vector2? p = locate(target);
				if (p.HasValue) return p.Value;
			}
			Camera seen = null;
			foreach (Camera c in Camera.allCameras)
				if (c.targetTexture == null && (c.cullingMask & (1 << target.layer)) != 0 && (seen == null || c.depth > seen.depth)) seen = c;
			if (seen != null)
			{
				Vector3 p = seen.WorldToScreenPoint(target.transform.position);
				return new Vector2(p.x, p.y);
			}
			return new Vector2(Screen.width / 2f, Screen.height / 2f);
		}

		// A tap at a screen position (pixels, origin at the bottom left): pressed next frame, lifted the frame after.
		public static void Tap(Vector2 screenPosition)
		{
			Hook();
			s_Position = screenPosition;
			s_Steps.Enqueue(new Step { Phase = TouchPhase.Began, Position = screenPosition });
			s_Steps.Enqueue(new Step { Phase = TouchPhase.Ended, Position = screenPosition });
		}

		// A finger put down at a position, moved by delta over DragFrames frames, then lifted.
		public static void Drag(Vector2 screenPosition, Vector2 delta)
		{
			Hook();
			s_Position = screenPosition;
			s_Steps.Enqueue(new Step { Phase = TouchPhase.Began, Position = screenPosition });
			for (int i = 1; i <= DragFrames; i++)
				s_Steps.Enqueue(new Step { Phase = TouchPhase.Moved, Position = screenPosition + delta * ((float)i / DragFrames) });
			s_Steps.Enqueue(new Step { Phase = TouchPhase.Ended, Position = screenPosition + delta });
		}

		internal static Touch CurrentTouch()
		{
			return new Touch { position = s_Position, phase = s_Phase ?? TouchPhase.Canceled };
		}

		private static void Hook()
		{
			if (s_Hooked) return;
			s_Hooked = true;
			EngineLoop.FrameStarted += OnFrameStarted;
		}

		private static void OnFrameStarted()
		{
			if (s_Steps.Count == 0)
			{
				// A finger that was lifted is gone; one that stays down is stationary.
				if (s_Phase == TouchPhase.Ended) s_Phase = null;
				else if (s_Phase.HasValue) s_Phase = TouchPhase.Stationary;
				return;
			}
			Step step = s_Steps.Dequeue();
			s_Position = step.Position;
			s_Phase = step.Phase;
		}
	}

	// The player's `key NAME` (a KeyCode name; Escape is Android's back button; Back is taken for Escape). For `click`
	// and `drag` it moves the finger over the object (Input's mouse and touch) and leaves the delivery to the UI systems'
	// drivers (it answers false, so it must sort before them: their drivers should not queue the finger again).
	internal sealed class DeviceInputDriver : IInputDriver
	{
		public bool Key(string name)
		{
			KeyCode key;
			if (string.Equals(name, "Back", System.StringComparison.OrdinalIgnoreCase)) key = KeyCode.Escape;
			else if (!System.Enum.TryParse(name, true, out key) || key == KeyCode.None || int.TryParse(name, out _)) return false;
			KeyboardState.Press(key);
			return true;
		}

		public bool Click(GameObject target) { PointerInput.Tap(PointerInput.ScreenPositionOf(target)); return false; }
		public bool Type(GameObject target, string text) { return false; }
		public bool Submit(GameObject target) { return false; }
		public bool Drag(GameObject target, Vector2 delta) { PointerInput.Drag(PointerInput.ScreenPositionOf(target), delta); return false; }
		public bool ClickLabel(string label) { return false; }
	}
}
