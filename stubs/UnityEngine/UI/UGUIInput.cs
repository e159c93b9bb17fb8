// Stand-in internals for uGUI input: the player's `click` and `drag` delivered as the EventSystem delivers a touch.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStubs
{
	internal sealed class UGUIInputDriver : IInputDriver
	{
		// A tap: enter, down, up, click (when up lands on the pressed object), exit.
		public bool Click(GameObject target)
		{
			GameObject down = Handler<IPointerDownHandler>(target);
			GameObject click = Handler<IPointerClickHandler>(target);
			GameObject enter = Handler<IPointerEnterHandler>(target);
			if (down == null && click == null) return false;
			if (!Reachable(target)) return false;
			PointerEventData data = NewData(target);
			data.pointerEnter = target;
			if (enter != null) Send<IPointerEnterHandler>(enter, h => h.OnPointerEnter(data));
			data.pointerPress = down ?? click;
			if (down != null) Send<IPointerDownHandler>(down, h => h.OnPointerDown(data));
			if (data.pointerPress != null) Send<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
			if (click != null && click == (down ?? click)) Send<IPointerClickHandler>(click, h => h.OnPointerClick(data));
			data.pointerPress = null;
			if (enter != null) Send<IPointerExitHandler>(enter, h => h.OnPointerExit(data));
			data.pointerEnter = null;
			return true;
		}

		// A drag in a few steps: down, begin drag, drag..., end drag, up (no click after a drag).
		public bool Drag(GameObject target, Vector2 delta)
		{
			GameObject drag = Handler<IDragHandler>(target) ?? Handler<IBeginDragHandler>(target);
			if (drag == null || !Reachable(target)) return false;
			const int steps = 5;
			PointerEventData data = NewData(target);
			GameObject down = Handler<IPointerDownHandler>(target);
			data.pointerPress = down;
			if (down != null) Send<IPointerDownHandler>(down, h => h.OnPointerDown(data));
			data.pointerDrag = drag;
			data.dragging = true;
			Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
			for (int i = 0; i < steps; i++)
			{
				data.delta = delta / steps;
				data.position = data.position + data.delta;
				Send<IDragHandler>(drag, h => h.OnDrag(data));
			}
			Send<IEndDragHandler>(drag, h => h.OnEndDrag(data));
			data.dragging = false;
			data.pointerDrag = null;
			if (down != null) Send<IPointerUpHandler>(down, h => h.OnPointerUp(data));
			return true;
		}

		public bool Type(GameObject target, string text) { return false; }
		public bool Submit(GameObject target) { return false; }
		public bool Key(string name) { return false; }
		public bool ClickLabel(string label) { return false; }

		private static PointerEventData NewData(GameObject target)
		{
			Vector3 p = target.transform.position;
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.pointerId = 0;
			data.button = PointerEventData.InputButton.Left;
			data.position = new Vector2(p.x, p.y);
			data.pressPosition = data.position;
			return data;
		}

		// The object that takes an event: the target or its nearest parent with a live handler of it.
		private static GameObject Handler<T>(GameObject target) where T : class
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				foreach (Component c in t.GetComponents<Component>())
					if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)) return t.gameObject;
			}
			return null;
		}

		private static void Send<T>(GameObject go, System.Action<T> call) where T : class
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				T h = c as T;
				if (h == null || (c is Behaviour && !((Behaviour)c).isActiveAndEnabled)) continue;
				try { call(h); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}

		// A touch reaches the object unless its canvas's raycasters are all off or a CanvasGroup above lets touches through.
		private static bool Reachable(GameObject target)
		{
			bool anyRaycaster = false, liveRaycaster = false;
			for (Transform t = target.transform; t != null; t = t.parent)
				foreach (BaseRaycaster r in t.GetComponents<BaseRaycaster>())
				{
					anyRaycaster = true;
					if (r.isActiveAndEnabled) liveRaycaster = true;
				}
			if (anyRaycaster && !liveRaycaster) return false;
			for (Transform t = target.transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.blocksRaycasts) return false;
					if (g.ignoreParentGroups) return true;
				}
			return true;
		}
	}
}
