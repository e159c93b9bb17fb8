// Stand-in for NGUI's UIDragObject: the game names only its drag effects.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}
}
