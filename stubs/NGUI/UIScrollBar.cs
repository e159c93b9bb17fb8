// Stand-in for NGUI's UIScrollBar: a progress bar whose foreground is a thumb of size barSize, placed by the value.
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
	[Range(0f, 1f)]
	[SerializeField] protected float mSize = 1f;

	protected float barSize
	{
		get { return Mathf.Clamp01(mSize); }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val)
			{
				mSize = val;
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

	// The game's own addition to NGUI: sets the size without running onChange.
	public float barSizeNoDelegate
	{
		get { return barSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val)
			{
				mSize = val;
				ForceUpdate();
			}
		}
	}

	// The thumb covers barSize of the background and slides along it with the value.
	public override void ForceUpdate()
	{
		if (mFG == null || mBG == null) return;
		Vector3[] bg = mBG.localCorners;
		float length = isHorizontal ? bg[2].x - bg[0].x : bg[2].y - bg[0].y;
		float thumb = length * barSize;
		float v = value;
		if (mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom) v = 1f - v;
		float start = (isHorizontal ? bg[0].x : bg[0].y) + (length - thumb) * v;
		Vector2 offset = mFG.pivotOffset;
		Transform t = mFG.cachedTransform;
		Vector3 pos = t.localPosition;
		Vector3 bgPos = mBG.cachedTransform.localPosition;
		if (isHorizontal)
		{
			mFG.width = Mathf.RoundToInt(thumb);
			pos.x = bgPos.x + start + thumb * offset.x;
		}
		else
		{
			mFG.height = Mathf.RoundToInt(thumb);
			pos.y = bgPos.y + start + thumb * offset.y;
		}
		t.localPosition = pos;
	}
}
