// Stand-in for HOTween's Holoville.HOTween.EaseType (the eases the game names; numbers as HOTween has them).
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear = 0,
		EaseInQuad = 4,
		EaseOutQuad = 5,
		EaseInExpo = 16,
		EaseOutExpo = 17,
		EaseOutBack = 26
	}
}
