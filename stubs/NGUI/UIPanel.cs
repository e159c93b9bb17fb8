// Stand-in for NGUI's UIPanel: groups the widgets under it (alpha, depth, clipping, render queues).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue
	{
		Automatic,
		StartAt,
		Explicit,
	}

	static internal List<UIPanel> list = new List<UIPanel>();

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;
	public int sortingOrder = 0;

	[SerializeField] float mAlpha = 1f;
	// The rectangle of the panel: x, y = centre, z, w = size.
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] int mDepth = 0;

	[NonSerialized] readonly Dictionary<int, UIDrawCall> mDrawCalls = new Dictionary<int, UIDrawCall>();

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// The corners always come from the clip rectangle here; NGUI gives the camera's view for a
	/// panel that does not clip.
	/// </summary>
	internal override Vector3[] localCorners
	{
		get
		{
			float x0 = mClipRange.x - 0.5f * mClipRange.z;
			float y0 = mClipRange.y - 0.5f * mClipRange.w;
			float x1 = x0 + mClipRange.z;
			float y1 = y0 + mClipRange.w;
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
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		mClipRange.x = (left + right) * 0.5f - pos.x;
		mClipRange.y = (bottom + top) * 0.5f - pos.y;
		mClipRange.z = right - left;
		mClipRange.w = top - bottom;
	}

	// The widgets this panel draws: those under it with no nearer panel.
	internal List<UIWidget> Widgets()
	{
		List<UIWidget> result = new List<UIWidget>();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			if (w.panel == this) result.Add(w);
		return result;
	}

	/// <summary>
	/// One draw call per widget depth here; NGUI batches neighbouring widgets that share a material
	/// into one draw call, so its queues can differ.
	/// </summary>
	internal UIDrawCall DrawCallFor(UIWidget w)
	{
		UIDrawCall dc;
		if (!mDrawCalls.TryGetValue(w.depth, out dc))
		{
			dc = new UIDrawCall();
			dc.m_Panel = this;
			dc.m_Depth = w.depth;
			mDrawCalls[w.depth] = dc;
		}
		return dc;
	}

	internal int RenderQueueFor(int widgetDepth)
	{
		if (renderQueue == RenderQueue.Explicit) return startingRenderQueue;
		int start = startingRenderQueue;
		if (renderQueue == RenderQueue.Automatic)
		{
			// Panels share queues from 3000 up, in depth order.
			start = 3000;
			List<UIPanel> sorted = new List<UIPanel>(list);
			sorted.Sort((a, b) => a.mDepth != b.mDepth ? a.mDepth.CompareTo(b.mDepth) : a.GetInstanceID().CompareTo(b.GetInstanceID()));
			foreach (UIPanel p in sorted)
			{
				if (p == this) break;
				start += p.DistinctDepths().Count;
			}
		}
		List<int> depths = DistinctDepths();
		int index = depths.IndexOf(widgetDepth);
		return start + (index < 0 ? depths.Count : index);
	}

	List<int> DistinctDepths()
	{
		List<int> depths = new List<int>();
		foreach (UIWidget w in Widgets()) if (!depths.Contains(w.depth)) depths.Add(w.depth);
		depths.Sort();
		return depths;
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}
