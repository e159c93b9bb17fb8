// Stand-in for NGUI's TweenPosition: tweens the object's local (or world) position.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 value = from * (1f - factor) + to * factor;
		if (worldSpace) transform.position = value;
		else transform.localPosition = value;
	}
}
