// Stand-in for HOTween's Holoville.HOTween.UpdateType: in which part of the frame a tween is stepped.
namespace Holoville.HOTween
{
	public enum UpdateType
	{
		Update,
		LateUpdate
	}
}
