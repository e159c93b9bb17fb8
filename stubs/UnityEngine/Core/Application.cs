// Stand-in for UnityEngine.Application: platform facts, paths, levels, log events, URL opening (logged).
using System;
using System.IO;
using UnityStubs;

namespace UnityEngine
{
	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		[Obsolete] public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }

		internal static void RaiseLog(string text, string stack, LogType type)
		{
			logMessageReceived?.Invoke(text, stack, type);
			logMessageReceivedThreaded?.Invoke(text, stack, type);
		}

		private static string s_PersistentDataPath;
		public static string persistentDataPath
		{
			get
			{
				// Defaults to a folder under the system temp directory, created on every read;
				// Unity gives a fixed per-platform, per-app path.
				if (s_PersistentDataPath == null) s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "slingo-persistent");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}
		// The player and the tests choose the folder.
		public static void SetPersistentDataPath(string path) { s_PersistentDataPath = path; }
		public static string dataPath { get { return Assets.Root; } }
		public static string streamingAssetsPath { get { return Path.Combine(Assets.Root, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }

		/// <summary>
		/// platform, systemLanguage, version and bundleIdentifier are settable here; in Unity they
		/// are read-only and describe the running player.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version { get; set; } = "1.0.0";
		public static string bundleIdentifier { get; set; } = "com.garrarel.slingo";

		/// <summary>
		/// Only logs the address; Unity opens it in the browser or handling app.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { EngineLoop.Quit(); }

		// Levels (scenes are not written: a load clears the scene but for DontDestroyOnLoad objects)
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return true; } }
	}

	public static class SceneManager
	{
		private static Scene s_Active = new Scene { name = "Boot", buildIndex = 0 };
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return s_Active; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { Load(new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex }, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(new Scene { name = sceneName, buildIndex = -1 }, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return Done(); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { LoadScene(sceneBuildIndex); return Done(); }

		private static AsyncOperation Done() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }

		/// <summary>
		/// Loads at once, inside the call; Unity completes LoadScene in the next frame, and async
		/// loads over later frames rather than already done.
		/// </summary>
		private static void Load(Scene scene, LoadSceneMode mode)
		{
			Debug.Log("LoadScene " + scene.name);
			if (mode == LoadSceneMode.Single) EngineLoop.ClearScene();
			s_Active = scene;
			sceneLoaded?.Invoke(scene, mode);
			EngineLoop.Broadcast("OnLevelWasLoaded", scene.buildIndex);
		}
	}
}

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
