using UnityEngine;

namespace Thanos.Core
{
	public class AppInfo {

		private static string AMAZON = "Amazon";
		private static bool? isAmazonPlatformCached = null;

		public static AndroidJavaObject GetCurrentActivity()
		{
			AndroidJavaClass unityPlayer  = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			return currentActivity;
		}

		#if UNITY_ANDROID && !UNITY_EDITOR
		public static bool IsAmazonPlatform {
			get {
				if (isAmazonPlatformCached.HasValue) {
					return isAmazonPlatformCached.Value; //get saved value;
				}

				try {
					AndroidJavaClass buildClass = new AndroidJavaClass("android.os.Build");
					string Manufacturer = buildClass.GetStatic<string>("MANUFACTURER");

					if (Manufacturer.ToLower() == AMAZON.ToLower()) {
						isAmazonPlatformCached = true;
						return true;
					}
					isAmazonPlatformCached = false;
					return false;

				} catch (AndroidJavaException) {
					isAmazonPlatformCached = false;
					return false;
				}
			}

		}

		private static string Thanos_Core_AppInfo_BundleId()
		{
			AndroidJavaObject currentActivity = GetCurrentActivity ();
			string packageName = currentActivity.Call<string>("getPackageName");
			return packageName;
		}

		private static string Thanos_Core_AppInfo_Version()
		{
			AndroidJavaObject currentActivity = GetCurrentActivity ();
			AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject> ("getPackageInfo", Thanos_Core_AppInfo_BundleId (), 0);
			return packageInfo.Get<string>("versionName");
		}

		private static string Thanos_Core_AppInfo_BuildVersion()
		{
			AndroidJavaObject currentActivity = GetCurrentActivity ();
			AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject> ("getPackageInfo", Thanos_Core_AppInfo_BundleId(), 0);
			int versionCode = packageInfo.Get<int>("versionCode");
			return versionCode.ToString();
		}

		public static string BundleId
		{
			get {
				return Thanos_Core_AppInfo_BundleId ();
			}
		}

		public static string Version
		{
			get {
				return Thanos_Core_AppInfo_Version ();
			}
		}

		public static string BuildVersion
		{
			get {
				return Thanos_Core_AppInfo_BuildVersion ();
			}
		}

		public static string DeviceUniqueIdentifier
		{
			get {
				AndroidJavaObject currentActivity = GetCurrentActivity ();
				AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject> ("getContentResolver");
				AndroidJavaClass secureClass = new AndroidJavaClass ("android.provider.Settings$Secure");
				string ANDROID_ID = secureClass.GetStatic<string> ("ANDROID_ID");
				string deviceId = secureClass.CallStatic<string> ("getString", contentResolver, ANDROID_ID);
				return deviceId;
			}
		}
		#endif
	}
}
