// Stand-in for NGUI's UICamera: the touch being processed and the selection; the player's taps reach it through NGUIInputDriver.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	// One touch (or the mouse) as NGUI tracks it while it is pressed.
	public class MouseOrTouch
	{
		internal Vector2 pos;
		internal Vector2 lastPos;
		internal Vector2 delta;
		public Vector2 totalDelta;

		public Camera pressedCam;

		public GameObject last;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;

		internal float pressTime = 0f;
		public ClickNotification clickNotification = ClickNotification.Always;
		internal bool pressStarted = false;
		internal bool dragStarted = false;
	}

	static public UICamera current = null;
	static public int currentTouchID = -100;
	static public MouseOrTouch currentTouch = null;
	static internal GameObject hoveredObject;

	static GameObject mCurrentSelection = null;

	// A touch that moved farther than this (pixels) before its release is a drag, not a click (NGUI's default for touches).
	public float touchDragThreshold = 40f;

	// Off while the game blocks the input of the screen this camera draws (the game's own addition to NGUI).
	public bool AllowInputs = true;

	// The object that has the focus (an input being edited): changing it sends OnSelect(false) then OnSelect(true).
	static internal GameObject selectedObject
	{
		get
		{
			if (mCurrentSelection != null && !mCurrentSelection.activeInHierarchy) mCurrentSelection = null;
			return mCurrentSelection;
		}
		set
		{
			if (mCurrentSelection == value) return;
			GameObject before = mCurrentSelection;
			mCurrentSelection = value;
			if (before != null) before.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}
}
