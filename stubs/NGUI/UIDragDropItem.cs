// Stand-in for NGUI's UIDragDropItem: an item picked up by a drag (optionally a clone), moved with the touch and dropped on release.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction
	{
		None,
		Horizontal,
		Vertical,
		PressAndHold,
	}

	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag = false;
	public float pressAndHoldDelay = 1f;

	[System.NonSerialized] protected Transform mTrans;
	[System.NonSerialized] protected Transform mParent;
	[System.NonSerialized] protected UIButton mButton;
	[System.NonSerialized] protected UIRoot mRoot;
	[System.NonSerialized] protected int mTouchID = int.MinValue;
	[System.NonSerialized] protected float mPressTime = 0f;

	protected virtual void Start()
	{
		mTrans = transform;
		mButton = GetComponent<UIButton>();
	}

	protected void OnPress(bool isPressed)
	{
		if (isPressed) mPressTime = RealTime.time;
	}

	protected virtual void OnDragStart()
	{
		if (!enabled || mTouchID != int.MinValue) return;

		if (restriction != Restriction.None)
		{
			if (restriction == Restriction.Horizontal)
			{
				Vector2 delta = UICamera.currentTouch.totalDelta;
				if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) return;
			}
			else if (restriction == Restriction.Vertical)
			{
				Vector2 delta = UICamera.currentTouch.totalDelta;
				if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) return;
			}
			else if (restriction == Restriction.PressAndHold)
			{
				if (mPressTime + pressAndHoldDelay > RealTime.time) return;
			}
		}

		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			UICamera.currentTouch.dragged = clone;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			item.Start();
			item.OnDragDropStart();
		}
		else OnDragDropStart();
	}

	protected void OnDrag(Vector2 delta)
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropMove((Vector3)delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}

	protected void OnDragEnd()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	// Picked up: the button is off while dragged.
	protected virtual void OnDragDropStart()
	{
		if (mButton != null) mButton.isEnabled = false;
		mTouchID = UICamera.currentTouchID;
		// The item stays under its own parent while dragged, whereas NGUI moves it under the
		// drag-and-drop root.
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
	}

	protected virtual void OnDragDropMove(Vector3 delta)
	{
		mTrans.localPosition += delta;
	}

	// Dropped: a clone goes away; the item itself is given back to its parent and its button turns on again.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		// The drop surface is ignored in this stub, so the item always goes back to its old
		// parent; NGUI instead places it in a drag-and-drop container found on the surface.
		if (!cloneOnDrag)
		{
			mTouchID = int.MinValue;
			if (mButton != null) mButton.isEnabled = true;
			if (mTrans.parent != mParent) mTrans.parent = mParent;
		}
		else Destroy(gameObject);
	}
}
