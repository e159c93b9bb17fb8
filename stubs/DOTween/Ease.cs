// Stand-in for DOTween's DG.Tweening.Ease (the eases the game names, plus OutQuad, DOTween's default).
namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutQuad,
		OutBack
	}
}
