// Stand-in for HOTween's Holoville.HOTween.Core.TweenDelegate: the callback types TweenParms takes.
namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}
