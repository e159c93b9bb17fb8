// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, named by spriteName.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				if (string.IsNullOrEmpty(mSpriteName)) return;
				mSpriteName = "";
				MarkAsChanged();
			}
			else if (mSpriteName != value)
			{
				mSpriteName = value;
				MarkAsChanged();
			}
		}
	}
}
