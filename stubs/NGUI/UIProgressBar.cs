// Stand-in for NGUI's UIProgressBar: a 0..1 value shown by the foreground widget (fill amount or width), with onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	static protected UIProgressBar current;

	public delegate void OnDragFinished();
	public OnDragFinished onDragFinished;

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;
	[Range(0f, 1f)]
	[SerializeField] protected float mValue = 1f;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] int mFullSize = -1;

	public UIWidget foregroundWidget { get { return mFG; } set { if (mFG != value) { mFG = value; mFullSize = -1; ForceUpdate(); } } }

	public float value
	{
		get { return Mathf.Clamp01(mValue); }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue != val)
			{
				mValue = val;
				ForceUpdate();
				if (current == null && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
				{
					current = this;
					EventDelegate.Execute(onChange);
					current = null;
				}
			}
		}
	}

	public float alpha
	{
		get
		{
			if (mFG != null) return mFG.alpha;
			if (mBG != null) return mBG.alpha;
			return 1f;
		}
		set
		{
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
		}
	}

	protected bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }

	protected virtual void Start() { ForceUpdate(); }

	// A drag on the bar moves the value by the distance over the bar's length.
	protected virtual void OnDrag(Vector2 delta)
	{
		UIWidget w = mBG != null ? mBG : mFG;
		if (w == null) return;
		float size = isHorizontal ? w.width : w.height;
		float d = isHorizontal ? delta.x : delta.y;
		if (mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom) d = -d;
		if (size > 0f) value = mValue + d / size;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isPressed && onDragFinished != null) onDragFinished();
	}

	// Shows the value: a filled sprite's fill amount, or else the foreground's length.
	public virtual void ForceUpdate()
	{
		if (mFG == null) return;
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			sprite.fillAmount = value;
			return;
		}
		// The first size seen counts as full and the widget is resized; NGUI keeps the size and
		// trims the foreground's draw region, flipped for the inverted directions.
		if (mFullSize < 0) mFullSize = isHorizontal ? mFG.width : mFG.height;
		int size = Mathf.RoundToInt(mFullSize * value);
		if (isHorizontal) mFG.width = size;
		else mFG.height = size;
	}
}
