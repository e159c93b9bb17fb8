// Stand-in for NGUI's UILabel: a widget that holds and shows a text (no glyphs are drawn here).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineCount = 0;

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			mText = value ?? "";
			MarkAsChanged();
		}
	}

	// Lines the label may show (0 = any number).
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(value, 0); MarkAsChanged(); } }
	}

	internal override string DescribeForScreen() { return "\"" + mText + "\""; }
}
