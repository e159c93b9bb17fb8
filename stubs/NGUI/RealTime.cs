// Stand-in for NGUI's RealTime: time that ignores the time scale, read from the simulated engine time.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	static public float time { get { return Time.unscaledTime; } }
	static public float deltaTime { get { return Time.unscaledDeltaTime; } }
}
