using UnityEngine;

public class EnvironmentUtil
{
	public static bool IsDeveloperEnvironment
	{
		get
		{
            bool isDeveloperEnvironment = false;

#if UNITY_EDITOR
            isDeveloperEnvironment = true;
#endif

            return isDeveloperEnvironment;
		}
	}

    public static bool IsDebugEnvironment
    {
        get
        {
            bool isDebugEnvironment = false;

#if UNITY_EDITOR
            isDebugEnvironment = true;
#endif

            return isDebugEnvironment;
        }
    }

    public static bool IsLiveEnvironment
    {
        get
        {
            bool isLiveEnvironment = false;

            isLiveEnvironment = true;

            return isLiveEnvironment;
        }
    }
}
