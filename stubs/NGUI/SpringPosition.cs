// Stand-in for NGUI's SpringPosition: springs the object towards a target position over the simulated time.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	static SpringPosition current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;

	public delegate void OnFinished();
	public OnFinished onFinished;

	void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		Transform t = transform;
		Vector3 pos = worldSpace ? t.position : t.localPosition;
		float f = NGUIMath.SpringLerp(strength, delta);
		pos = pos + (target - pos) * f;
		// Snaps within a fixed 0.1 units of the target; NGUI's snap threshold scales with the
		// distance at the start of the spring.
		if ((target - pos).magnitude < 0.1f)
		{
			pos = target;
			enabled = false;
		}
		if (worldSpace) t.position = pos;
		else t.localPosition = pos;

		if (!enabled)
		{
			current = this;
			if (onFinished != null) onFinished();
			current = null;
		}
	}

	static public SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled) sp.enabled = true;
		return sp;
	}
}
