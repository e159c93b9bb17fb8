/*
 * Boot-scene startup: once the scene starts, it loads the Config asset named ThanosConfig from
 * Resources, hands it to the ThanosManager singleton's one-time Initialize, then switches to the
 * scene at build index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Thanos.Core
{
	public class BootScene : MonoBehaviour
	{
		[SerializeField]
		private Camera sceneCamera;
		[SerializeField]
		private GameObject parentObject;
		[SerializeField]
		private Text configSelector;
		[SerializeField]
		private Text textObject;
		[SerializeField]
		private GameObject diamond;
		[SerializeField]
		private Text persistentTweaksInfo;
		[SerializeField]
		private UnityEngine.UI.Button gemButton;

		void Awake()
		{
		}

		void Start()
		{
			parentObject.SetActive (false);	// hide parent to avoid textures showing up
			Config config = Resources.Load<Config> ("ThanosConfig");

			// Instance is set in ThanosManager.Awake, so a ThanosManager must already be awake
			// here; a second Initialize call throws.
			ThanosManager.Instance.Initialize (config);
			SceneManager.LoadScene (1);
		}
	}
}
