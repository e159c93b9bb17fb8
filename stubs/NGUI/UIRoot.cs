// Stand-in for NGUI's UIRoot: the top of an NGUI tree; scales it so its height in pixels fits the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	// The height, in the UI's pixels, that the screen is given.
	int activeHeight
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (scalingStyle == Scaling.FixedSize) return manualHeight;
			if (scalingStyle == Scaling.FixedSizeOnMobiles && Application.isMobilePlatform) return manualHeight;
			if (height < minimumHeight) return minimumHeight;
			if (height > maximumHeight) return maximumHeight;
			return height;
		}
	}

	// UI pixels per screen pixel.
	public float pixelSizeAdjustment
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (scalingStyle == Scaling.FixedSize || (scalingStyle == Scaling.FixedSizeOnMobiles && Application.isMobilePlatform))
				return (float)manualHeight / height;
			if (height < minimumHeight) return (float)minimumHeight / height;
			if (height > maximumHeight) return (float)maximumHeight / height;
			return 1f;
		}
	}

	protected virtual void Start() { Update(); }

	// The tree fits a camera of orthographic size 1: two world units per active height.
	void Update()
	{
		float size = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (!(Mathf.Abs(ls.x - size) <= float.Epsilon) || !(Mathf.Abs(ls.y - size) <= float.Epsilon) || !(Mathf.Abs(ls.z - size) <= float.Epsilon))
			transform.localScale = new Vector3(size, size, size);
	}
}
