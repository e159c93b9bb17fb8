using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Thanos.Core
{
	public class ThanosManager : MonoBehaviour
	{
		private static ThanosManager sInstance = null;
		public static ThanosManager Instance { get { return sInstance; } }

		public delegate void ApplicationPauseDelegate();
		public delegate void DeepLinkDelegate(string url);
		public delegate void MemoryWarningDelegate();


		public event ApplicationPauseDelegate OnApplicationPauseEvent;
		public event ApplicationPauseDelegate OnApplicationResumeEvent;
		public event MemoryWarningDelegate OnLowMemoryWarning;
		public event DeepLinkDelegate OnDeepLink;
		public string DeepLinkUrl { get; protected set; }

		public Config Config { get; set; }

		public static bool IsInitialized { get; protected set; }

		private struct InitializationMethodList
		{
			public int Priority;
			public MethodInfo Method;
		}

		void Awake()
		{
			if (sInstance == null) {
				sInstance = this;
				DontDestroyOnLoad (this.gameObject);
			}

			mainThread = Thread.CurrentThread;

			mainThreadActions [0] = new Queue<Action> ();
			mainThreadActions [1] = new Queue<Action> ();
		}

		public void Initialize(Config config)
		{
			if (IsInitialized) {
				throw new System.Exception ("Thanos has already been initialized");
			}
			Config = config;

			// Setup HockeyApp
			// Only set it up if the config has a valid id.
			if (!string.IsNullOrEmpty(config.Platform.HockeyAppID)) {
				Debug.Log ("Initializing hockeyapp with id: " + config.Platform.HockeyAppID);
				GameObject hockeyAppGameObject = new GameObject ("HockeyAppUnityAndroid");
				UnityEngine.Object.DontDestroyOnLoad (hockeyAppGameObject);
				HockeyAppAndroid hockeyAppAndroidInstance = hockeyAppGameObject.AddComponent<HockeyAppAndroid> ();
				hockeyAppAndroidInstance.appID = config.Platform.HockeyAppID;
				hockeyAppAndroidInstance.serverURL = "";
#if UNITY_ANDROID && !UNITY_EDITOR
				hockeyAppAndroidInstance.packageID = AppInfo.BundleId;
#endif
				hockeyAppAndroidInstance.secret = config.Platform.HockeyAppSecret;
				hockeyAppAndroidInstance.exceptionLogging = true;
				hockeyAppAndroidInstance.updateAlert = false;
				hockeyAppAndroidInstance.autoUploadCrashes = true;
				hockeyAppAndroidInstance.Initialize ();
			}

			string[] initializationClasses = {
				"Thanos.Plugins.AdjustInit",
				"Thanos.Plugins.AppLovinInit",
				"Thanos.Plugins.PellaNoAnalyticsInit",
				"Thanos.Plugins.SwrveInit"
			};

			foreach (string typeToLoad in initializationClasses) {
				Type type = Type.GetType (typeToLoad, false);
				if (type != null) {
					MethodInfo initMethodInfo = type.GetMethod ("Initialize", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static);
					initMethodInfo.Invoke (null, new object[] { config });
				}
			}

			IsInitialized = true;
		}


		private void OnApplicationPause(bool isPaused)
		{
			if (isPaused) {
				if (OnApplicationPauseEvent != null) {
					OnApplicationPauseEvent ();
				}
			} else {
				if (OnApplicationResumeEvent != null) {
					OnApplicationResumeEvent ();
				}
			}
		}

		private int mainThreadQueueNum = 0;
		private Thread mainThread;
		private Mutex mainThreadQueueMutex = new Mutex();
		private Queue<Action>[] mainThreadActions = new Queue<Action>[2];

		/// <summary>
		/// Runs the action, but if it is not currently executing on the main thread, it queues it to be run on the main thread.
		/// </summary>
		/// <param name="action">Action.</param>
		public void RunOrQueueActionOnMainThread(Action action)
		{
			// Check if we're on the main thread, if so run it.
			if (mainThread.Equals(Thread.CurrentThread)) {
				action ();
			} else {
				QueueActionOnMainThread (action);
			}
		}

		/// <summary>
		/// Queues the action to be executed on the main thread.
		/// </summary>
		/// <param name="action">Action.</param>
		public void QueueActionOnMainThread(Action action)
		{
			mainThreadQueueMutex.WaitOne ();
			mainThreadActions [mainThreadQueueNum].Enqueue (action);
			mainThreadQueueMutex.ReleaseMutex ();
		}

		public void Update()
		{
			mainThreadQueueMutex.WaitOne ();
			int currentQueueNum = mainThreadQueueNum;
			mainThreadQueueNum ^= 0x1;
			mainThreadQueueMutex.ReleaseMutex ();

			foreach (Action action in mainThreadActions[currentQueueNum]) {
				try {
					action ();
				} catch (Exception e) {
					Debug.LogException (e);
				}
			}
			mainThreadActions [currentQueueNum].Clear ();
		}

		public void HandleDeepLink(string url)
		{
			Debug.Log ("DeepLink triggered: " + url);
			DeepLinkUrl = url;
			if (OnDeepLink != null) {
				OnDeepLink (url);
			}
		}

		public void HandleMemoryWarning()
		{
			Debug.LogWarning ("Memory warning received.");
			if (OnLowMemoryWarning != null) {
				OnLowMemoryWarning ();
			}
		}
	}
}
