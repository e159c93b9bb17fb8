using System;
using System.Collections.Generic;
using BelmeZa;
using System.IO;
using allalor.localization.driver;
using UnityEngine;
using Debug = BelmeZa.Debug;

#if UNITY_EDITOR || UNITY_WEBPLAYER || UNITY_WIIWARE || UNITY_IPHONE || UNITY_ANDROID || UNITY_PS3 || UNITY_XBOX360
using System.IO;
#endif

#if ENABLE_DEBUG_MENU
public class ServerSelector
{
	private Action mCallback;

	public ServerSelector ()
	{
	}

	public void Destroy()
	{
		mCallback = null;
	}

	public void Show(Action aCallback)
	{
		mCallback = aCallback;

		RData rdata = new RData("Screens/Debug", "ServerSelector", typeof(GameObject));
		ScreenManager.Layer screenLayer =
            SlingoScreenManager.Instance.GetLayerByName(ELayers.Popups.ToString());
		SlingoScreenManager.Instance.ShowScreen(rdata, OnServerSelectionScreenLoaded, screenLayer);
	}
	
	private void OnServerSelectionScreenLoaded(UIScreen aServerSelectorScreen)
	{
		LoadLastServer();

		ServerSelectorView serverSelectorView = aServerSelectorScreen.GetComponent<ServerSelectorView>();
		serverSelectorView.UpdateServerNameLabelText(MonoSingleton<ServerComManager>.Instance.m_SelectedEnvironment.selectedConfigName);
		
		List<ELanguage> languageList = serverSelectorView.m_LocalizationConfiguration.m_AvailableLanguages;
		int languageIndex = 0;
		for(int i = 0, length = languageList.Count; i < length; i++)
		{
			if(languageList[i] == serverSelectorView.m_LocalizationConfiguration.m_DefaultLanguage)
			{
				languageIndex = i;
				break;
			}
		}
		LabelButton languageButton = aServerSelectorScreen.GetChild("LanguageButton", true).GetComponent<LabelButton>();

		UIEventListener.VoidDelegate handler = null;
		handler = (aGameObject) =>
		{
			UIEventListener.Get(aGameObject).onClick -= handler;
			
			SlingoScreenManager.Instance.HideScreen(aServerSelectorScreen);
			
			SaveLastServer();

			mCallback();

			Destroy();
		};

		GameObject exitButton = aServerSelectorScreen.GetChild("ChooseServerButton", true);
		LabelButton button = exitButton.GetComponent<LabelButton>();
		UIEventListener.Get(button.gameObject).onClick += handler;

		handler = (aGameObject) =>
		{
			serverSelectorView.UpdateServerNameLabelText(MonoSingleton<ServerComManager>.Instance.m_SelectedEnvironment.selectedConfigName);
		};

		GameObject changeServerButton = aServerSelectorScreen.GetChild("ChangeServerButton", true);
		button = changeServerButton.GetComponent<LabelButton>();
		UIEventListener.Get(button.gameObject).onClick += handler;

		handler = (aGameObject) =>
		{
			UIEventListener.Get(aGameObject).onClick -= handler;
			
			MonoSingleton<LocalSaveManager>.Instance.LoginData.Clear();
			MonoSingleton<LocalSaveManager>.Instance.PreferencesData.Clear();
			MonoSingleton<LocalSaveManager>.Instance.ChallengeData.Clear();
			MonoSingleton<LocalSaveManager>.Instance.TutorialData.Clear();
			
			string path;
			try {				
				// Clear Saved Assets
				path = Path.Combine(UnityEngine.Application.persistentDataPath, "SavedAssets");
				Directory.Delete(path, true);
				
				// Clear DLC Packages
				path = Path.Combine(UnityEngine.Application.persistentDataPath, "ResourcesLoader_Qu.svg");
				File.Delete(path);
			} catch (Exception e) {
				Debug.Log("Exception: " + e.Message);
			}
		};

		GameObject clearLocalSaveButton = aServerSelectorScreen.GetChild("ClearLocalSaveButton", true);
		button = clearLocalSaveButton.GetComponent<LabelButton>();
		UIEventListener.Get(button.gameObject).onClick += handler;
		
		GameObject logButtonGameObject = aServerSelectorScreen.GetChild("DetailedLogsButton", true);
		button = logButtonGameObject.GetComponent<LabelButton>();
		UIEventListener.Get(button.gameObject).onClick += OnDetailedLogsButtonClicked;
		
		if(EnvironmentUtil.IsDeveloperEnvironment)
		{
			UIToggle toggle = logButtonGameObject.GetComponent<UIToggle>();
			toggle.value = true;
			OnDetailedLogsButtonClicked(logButtonGameObject);
		}

		handler = (aGameObject) =>
		{
			languageIndex++;
			if(languageIndex == languageList.Count) languageIndex = 0;

			languageButton.Label.text = ELanguageExtensions.ToSystemLanguage(languageList[languageIndex]).ToString();
			((ILocalizerManager)LocalizerManager.Instance).Language = ELanguageExtensions.ToShortCode(languageList[languageIndex]);
		};
		languageButton.Label.text = ELanguageExtensions.ToSystemLanguage(languageList[languageIndex]).ToString();
		UIEventListener.Get(languageButton.gameObject).onClick += handler;

		GameObject clearTemplatesButton = aServerSelectorScreen.GetChild("ClearTemplatesButton", true);
		button = clearTemplatesButton.GetComponent<LabelButton>();
		clearTemplatesButton.SetActive(false);

		ShowAdDebugOptions (aServerSelectorScreen);
	}

	private void ShowAdDebugOptions(UIScreen aServerSelectorScreen)
	{
		#if ENABLE_DEBUG_MENU
		GameObject gameObject = aServerSelectorScreen.GetChild("TestAdsButton", true);
		LabelButton button = gameObject.GetComponent<LabelButton>();
		UIEventListener.Get(button.gameObject).onClick += OnTestAdsButtonClicked;

		gameObject = aServerSelectorScreen.GetChild("TestBannerAdButton", true);
		button = gameObject.GetComponent<LabelButton>();
		UIEventListener.Get(button.gameObject).onClick += OnTestBannerAdsButtonClicked;
		#endif
	}

	#if ENABLE_DEBUG_MENU
	private void OnTestAdsButtonClicked(GameObject aGameObject)
	{
		Debug.LogError("[ServerSelector] OnTestAdsButtonClicked");
		MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoReady += OnRewardedVideoReadyEvent;
		MonoSingleton<AdModule>.Instance.AdMob.PreloadRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
	}

	private void OnRewardedVideoReadyEvent()
	{
		MonoSingleton<AdModule>.Instance.AdMob.ShowRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
	}
	private void OnTestBannerAdsButtonClicked(GameObject aGameObject)
	{

	}

	private void OnBannerReadyHandler()
	{
	}
	#endif

	private void OnDetailedLogsButtonClicked(GameObject aGameObject)
	{
		UIToggle toggle = aGameObject.GetComponent<UIToggle>();
		if(toggle.value)
		{
			ELogCategory.EnableDetailedLogs();
		}
		else
		{
			ELogCategory.DisableDetailedLogs();
		}
	}

	private void ClearCachedTemplates()
	{
		string path = Application.persistentDataPath + "/caching";
		if(Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
	}

	private void SaveLastServer()
	{
		PlayerPrefs.SetString("last_debug_server_name", MonoSingleton<ServerComManager>.Instance.m_SelectedEnvironment.selectedConfigName);
		PlayerPrefs.Save();
	}

	private void LoadLastServer()
	{
		string lastDebugServerName = PlayerPrefs.GetString("last_debug_server_name");
		if (!string.IsNullOrEmpty(lastDebugServerName))
		{
		}
	}
}
#endif
