/*
 * Maps Unity's runtime platform to EDeviceType: Android, iOS for the iPhone player, and Unknown
 * for anything else, the editor included.
 */
using UnityEngine;

public static class DeviceUtil
{
	public static EDeviceType GetCurrentDeviceType()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return EDeviceType.Android;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return EDeviceType.iOS;
		}
		return EDeviceType.Unknown;
	}
}
