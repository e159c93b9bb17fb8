// Stand-in for the Swrve Unity SDK's SwrveComponent (the scene object that holds the SDK and its config); made on first use when the scene has none.
using UnityEngine;
using SwrveUnity;

public class SwrveComponent : MonoBehaviour
{
	private static SwrveComponent s_Instance;

	public SwrveConfig Config = new SwrveConfig();
	public SwrveSDK SDK = new SwrveSDK();

	public static SwrveComponent Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType<SwrveComponent>();
				if (s_Instance == null)
				{
					GameObject holder = new GameObject("SwrveComponent");
					DontDestroyOnLoad(holder);
					s_Instance = holder.AddComponent<SwrveComponent>();
				}
			}
			return s_Instance;
		}
	}

	void Awake()
	{
		if (s_Instance == null) s_Instance = this;
	}
}
