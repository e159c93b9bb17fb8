// Stand-in for NGUI's UIWidget: a sized, coloured rectangle drawn by a panel (no geometry here).
using System;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>
	/// Kept but never read here; NGUI resizes the widget's box collider to match the widget when
	/// this is set.
	/// </summary>
	public bool autoResizeBoxCollider = false;

	[NonSerialized] protected UIPanel mPanel;
	[NonSerialized] protected bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
	}

	internal Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
	}

	/// <summary>
	/// Fixed at 2 for every widget here; in NGUI the minimum is overridable, and sliced sprites
	/// raise it to their border size.
	/// </summary>
	const int minWidth = 2;
	const int minHeight = 2;

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual void SetDimensions(int w, int h)
	{
		w = Mathf.Max(w, minWidth);
		h = Mathf.Max(h, minHeight);
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		MarkAsChanged();
	}

	protected virtual void MarkAsChanged() { mChanged = true; }

	// The panel that draws this widget: the nearest one above it.
	public UIPanel panel
	{
		get
		{
			// Stays null when no panel is above; NGUI creates a panel for a started, enabled
			// widget that has none.
			if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return mPanel;
		}
	}

	// The panel's draw call for this widget (its queue follows the widget's depth), null without a panel.
	public UIDrawCall drawCall
	{
		get
		{
			UIPanel p = panel;
			return p != null ? p.DrawCallFor(this) : null;
		}
	}

	internal override Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector2 offset = pivotOffset;
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		float w = right - left;
		float h = top - bottom;
		pos.x = left + w * offset.x;
		pos.y = bottom + h * offset.y;
		t.localPosition = pos;
		SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
	}

	protected virtual void OnEnable()
	{
		mPanel = null;
	}

	protected virtual void Start()
	{
		if (isAnchored) UpdateAnchors();
	}

	protected virtual void Update()
	{
		if (isAnchored) UpdateAnchors();
	}

	static Vector2 GetPivotOffset(Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom) v.x = 0.5f;
		else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight) v.x = 1f;
		else v.x = 0f;
		if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right) v.y = 0.5f;
		else if (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight) v.y = 1f;
		else v.y = 0f;
		return v;
	}
}
