// Stand-in for NGUI's UITexture: a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set
		{
			if (mTexture == value) return;
			mTexture = value;
			MarkAsChanged();
		}
	}

	internal override string DescribeForScreen() { return mTexture != null ? "[texture " + mTexture.name + "]" : null; }
}
