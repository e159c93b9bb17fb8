// Stand-in for NGUI's UIBasicSprite: the sprite kinds (simple, sliced, tiled, filled) and the fill amount.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	[SerializeField] protected Type mType = Type.Simple;
	[Range(0f, 1f)]
	[SerializeField] protected float mFillAmount = 1.0f;

	internal Type type { get { return mType; } }

	internal float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mFillAmount != val) { mFillAmount = val; MarkAsChanged(); }
		}
	}
}
