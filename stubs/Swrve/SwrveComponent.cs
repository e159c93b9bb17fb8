// Stand-in for the Swrve Unity SDK's SwrveComponent (the scene object that holds the SDK and its config, and draws its in-app messages); made on first use when the scene has none.
using System.Collections.Generic;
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

	// The in-app message shown: one button per entry, `click TEXT` presses it.
	void OnGUI()
	{
		if (SDK.ShownMessageButtons == null) return;
		foreach (object button in SDK.ShownMessageButtons.ToArray())
		{
			Dictionary<string, object> entry = (Dictionary<string, object>)button;
			if (GUILayout.Button(entry["text"].ToString())) SDK.PressButton(entry);
		}
	}

	internal override string DescribeForScreen()
	{
		if (SDK.ShownMessageButtons == null) return null;
		return "[in-app message: " + string.Join(" | ", SDK.ShownMessageButtons.ConvertAll(b => ((Dictionary<string, object>)b)["text"].ToString())) + "]";
	}
}
