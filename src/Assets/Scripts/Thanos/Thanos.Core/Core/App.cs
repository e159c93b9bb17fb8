using System;
using UnityEngine;

namespace Thanos.Core {

	public class App
	{
#if UNITY_ANDROID && !UNITY_EDITOR

		public static void SetBadgeCount(int badgeCount)
		{
			AndroidJavaClass ShortcutBadgerClassType = new AndroidJavaClass("me.leolin.shortcutbadger.ShortcutBadger");
			IntPtr ShortcutBadgerClass = ShortcutBadgerClassType.GetRawClass();

			IntPtr setBadgeCountMethodId = AndroidJNI.GetStaticMethodID(ShortcutBadgerClass, "applyCount", "(Landroid/content/Context;I)Z");

			AndroidJNI.CallStaticBooleanMethod(ShortcutBadgerClass, setBadgeCountMethodId , AndroidJNIHelper.CreateJNIArgArray(new object[]{ AppInfo.GetCurrentActivity(), badgeCount}));
		}
		#endif
	}
}
