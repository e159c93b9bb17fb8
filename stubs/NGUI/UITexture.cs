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
}
