// Stand-in for NGUI's UIRect: the anchored rectangle shared by widgets and panels.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// One side's anchor: a point on the target's side (relative 0..1) plus an offset in pixels.
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	[NonSerialized] protected Transform mTrans;

	internal Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	internal bool isAnchored
	{
		get
		{
			return (leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target);
		}
	}

	public abstract float alpha { get; set; }
	internal abstract Vector3[] localCorners { get; }
	internal Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i) corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	// Corners of this rectangle in the space of another transform: bottom-left, top-left, top-right, bottom-right.
	internal Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] corners = worldCorners;
		Vector3[] sides = new Vector3[4];
		Vector3 bl = corners[0], tr = corners[2];
		sides[0] = new Vector3(bl.x, (bl.y + tr.y) * 0.5f, bl.z);
		sides[1] = new Vector3((bl.x + tr.x) * 0.5f, tr.y, bl.z);
		sides[2] = new Vector3(tr.x, (bl.y + tr.y) * 0.5f, bl.z);
		sides[3] = new Vector3((bl.x + tr.x) * 0.5f, bl.y, bl.z);
		if (relativeTo != null)
			for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		return sides;
	}

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = t;
		rightAnchor.target = t;
		topAnchor.target = t;
		bottomAnchor.target = t;
		ResetAnchors();
		UpdateAnchors();
	}

	public void SetAnchor(GameObject go)
	{
		SetAnchor(go != null ? go.transform : null);
	}

	protected void ResetAnchors()
	{
		// The sides follow their targets from where they are now: the offsets keep the current place.
		if (!isAnchored) return;
		Vector3[] mine = GetSides(cachedTransform.parent);
		ResetAnchor(leftAnchor, mine[0].x, 0);
		ResetAnchor(rightAnchor, mine[2].x, 0);
		ResetAnchor(bottomAnchor, mine[3].y, 1);
		ResetAnchor(topAnchor, mine[1].y, 1);
	}

	void ResetAnchor(AnchorPoint ap, float current, int axis)
	{
		if (ap.target == null) return;
		float lo, hi;
		if (!TargetRange(ap.target, axis, out lo, out hi)) return;
		ap.absolute = Mathf.RoundToInt(current - Mathf.Lerp(lo, hi, ap.relative));
	}

	// The target's extent on one axis (0 = x, 1 = y), in this rectangle's parent space.
	bool TargetRange(Transform target, int axis, out float lo, out float hi)
	{
		lo = hi = 0f;
		UIRect rect = target.GetComponent<UIRect>();
		Transform parent = cachedTransform.parent;
		if (rect != null)
		{
			Vector3[] c = rect.worldCorners;
			Vector3 a = parent != null ? parent.InverseTransformPoint(c[0]) : c[0];
			Vector3 b = parent != null ? parent.InverseTransformPoint(c[2]) : c[2];
			lo = axis == 0 ? a.x : a.y;
			hi = axis == 0 ? b.x : b.y;
			return true;
		}
		Vector3 p = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
		lo = hi = axis == 0 ? p.x : p.y;
		return true;
	}

	// Moves and sizes this rectangle so its sides sit at their anchors.
	public void UpdateAnchors()
	{
		if (!isAnchored) return;
		Vector3[] mine = GetSides(cachedTransform.parent);
		float left = Side(leftAnchor, 0, mine[0].x);
		float right = Side(rightAnchor, 0, mine[2].x);
		float bottom = Side(bottomAnchor, 1, mine[3].y);
		float top = Side(topAnchor, 1, mine[1].y);
		OnAnchor(left, bottom, right, top);
	}

	float Side(AnchorPoint ap, int axis, float current)
	{
		if (ap.target == null) return current;
		float lo, hi;
		TargetRange(ap.target, axis, out lo, out hi);
		return Mathf.Lerp(lo, hi, ap.relative) + ap.absolute;
	}

	// Places the rectangle at the anchored sides, given in the parent's space.
	protected abstract void OnAnchor(float left, float bottom, float right, float top);
}
