// Stand-in internals: the player's taps, typing and drags delivered as NGUI's UICamera sends them (OnPress, OnClick, OnDrag... messages).
using System;
using System.Reflection;
using UnityEngine;
using UnityStubs;

internal class NGUIInputDriver : IInputDriver
{
	static readonly string[] s_Events = { "OnPress", "OnClick", "OnDragStart", "OnDrag", "OnDragEnd", "OnSelect" };

	// The object NGUI's raycast would hit: the clicked one or the nearest parent that takes NGUI events.
	static GameObject Receiver(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (TakesEvents(t.gameObject)) return t.gameObject;
		return null;
	}

	// An object whose collider is off (a disabled button) is not hit: the raycast goes on to what is behind it.
	static bool TakesEvents(GameObject go)
	{
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		foreach (Component c in go.m_Components)
		{
			if (!(c is MonoBehaviour) || !c.IsAlive || c is UnityEngine.EventSystems.IEventSystemHandler) continue;
			if (c is UIWidgetContainer || c is UIEventListener || c is UIInput || c is UIDragDropItem) return true;
			foreach (string e in s_Events)
				if (Messages.Has(c, e)) return true;
		}
		return false;
	}

	// The UICamera drawing the object: the nearest one in the object's parents' trees; inputs off when it disallows them.
	static UICamera CameraFor(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			UICamera cam = t.GetComponentInChildren<UICamera>(true);
			if (cam != null) return cam;
		}
		return null;
	}

	static bool Begin(GameObject target)
	{
		UICamera cam = CameraFor(target);
		if (cam != null && (!cam.AllowInputs || !cam.isActiveAndEnabled))
		{
			Console.Out.WriteLine("input blocked at " + ScreenDump.PathOf(target) + " (its UICamera takes no input)");
			return false;
		}
		UICamera.current = cam;
		UICamera.currentTouchID = 0;
		UICamera.currentTouch = new UICamera.MouseOrTouch();
		UICamera.currentTouch.pressTime = RealTime.time;
		if (cam != null) UICamera.currentTouch.pressedCam = cam.GetComponent<Camera>();
		UICamera.currentTouch.current = target;
		UICamera.currentTouch.last = target;
		UICamera.currentTouch.pressed = target;
		UICamera.currentTouch.dragged = target;
		UICamera.currentTouch.pressStarted = true;
		UICamera.hoveredObject = target;
		return true;
	}

	static void End()
	{
		UICamera.currentTouch = null;
		UICamera.currentTouchID = -100;
		UICamera.current = null;
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	// Press: OnPress(true) and the selection moves to the pressed object.
	static void Press(GameObject target)
	{
		Notify(target, "OnPress", true);
		if (target.activeInHierarchy && UICamera.selectedObject != target) UICamera.selectedObject = target;
	}

	// Release: OnDragEnd if dragged, OnPress(false), then OnClick unless the touch moved too far for a click: past
	// its UICamera's drag threshold, or past the click threshold of a drag that asked for it (BasedOnDelta).
	static void Release(GameObject target)
	{
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		touch.pressStarted = false;
		if (touch.dragStarted) Notify(touch.dragged, "OnDragEnd", null);
		Notify(target, "OnPress", false);
		float dragThreshold = UICamera.current != null ? UICamera.current.touchDragThreshold : 40f;
		if (touch.clickNotification != UICamera.ClickNotification.None && touch.pressed == touch.current && touch.totalDelta.magnitude <= dragThreshold)
			Notify(touch.pressed, "OnClick", null);
		touch.dragStarted = false;
		touch.pressed = null;
		touch.dragged = null;
	}

	// A tap: press, the frame the finger is down (the game's Input sees it pressed before NGUI's click, as on a
	// device), then release.
	public bool Click(GameObject go)
	{
		GameObject target = Receiver(go);
		if (target == null) return false;
		if (Begin(target))
		{
			UICamera.MouseOrTouch touch = UICamera.currentTouch;
			Press(target);
			EngineLoop.Frame();
			UICamera.currentTouch = touch;
			UICamera.currentTouchID = 0;
			Release(target);
			End();
		}
		return true;
	}

	static UIInput InputAt(GameObject go)
	{
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) input = go.GetComponentInParent<UIInput>();
		if (input == null) input = go.GetComponentInChildren<UIInput>();
		return input;
	}

	// Typing: the field takes the focus, then its value becomes the text (onChange runs).
	public bool Type(GameObject go, string text)
	{
		UIInput input = InputAt(go);
		if (input == null) return false;
		input.isSelected = true;
		input.value = text;
		return true;
	}

	// Return on the device keyboard: onSubmit runs and the keyboard closes (the field loses the focus).
	public bool Submit(GameObject go)
	{
		UIInput input = InputAt(go);
		if (input == null) return false;
		input.Submit();
		input.isSelected = false;
		return true;
	}

	// A drag: press, OnDragStart, OnDrag over a few frames, release.
	public bool Drag(GameObject go, Vector2 delta)
	{
		GameObject target = Receiver(go);
		if (target == null) return false;
		if (!Begin(target)) return true;
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		Press(target);
		EngineLoop.Frame();
		const int steps = 5;
		const float clickThreshold = 40f;
		Vector2 step = delta / steps;
		for (int i = 0; i < steps; i++)
		{
			UICamera.currentTouch = touch;
			UICamera.currentTouchID = 0;
			touch.lastPos = touch.pos;
			touch.pos = touch.pos + step;
			touch.delta = step;
			touch.totalDelta = touch.totalDelta + step;
			if (!touch.dragStarted)
			{
				touch.dragStarted = true;
				Notify(touch.dragged, "OnDragStart", null);
			}
			Notify(touch.dragged, "OnDrag", step);
			if (touch.clickNotification == UICamera.ClickNotification.BasedOnDelta && touch.totalDelta.magnitude > clickThreshold)
				touch.clickNotification = UICamera.ClickNotification.None;
			EngineLoop.Frame();
		}
		UICamera.currentTouch = touch;
		UICamera.currentTouchID = 0;
		Release(target);
		End();
		return true;
	}

	public bool Key(string name) { return false; }
	public bool ClickLabel(string label) { return false; }
}
