// Stand-in for HOTween's Holoville.HOTween.TweenEvent: what a callback with parameters receives.
namespace Holoville.HOTween
{
	public class TweenEvent
	{
		public readonly object[] parms;

		internal TweenEvent(object[] aParms)
		{
			parms = aParms;
		}
	}
}
