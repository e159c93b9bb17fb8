/// <summary>
/// Local save manager.
/// </summary>
public class LocalSaveManager : BelmeZa.MonoSingleton<LocalSaveManager>
{
    #region Members

    private LocalPreferencesData mLocalPreferencesData = null;

    private LocalLoginData mLocalLoginData = null;

    private LocalTutorialData mLocalTutorialData = null;

    private LocalChallengeData mLocalChallengeData = null;

    #endregion

    #region Unity & IDisposable Methods

    /// <summary>
    /// Calls Destroy on each of the four data objects, then lets the singleton base class finish
    /// its own teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        mLocalPreferencesData.Destroy();
        mLocalLoginData.Destroy();
        mLocalTutorialData.Destroy();
        mLocalChallengeData.Destroy();

        base.OnDestroy();
    }

    #endregion

    #region MonoSingleton

    /// <summary>
    /// Left empty; the data objects are created and initialized in Start instead.
    /// </summary>
    protected override void Init()
    {
    }

    #endregion

    #region Unity Methods

    /// <summary>
    /// Builds and initializes each data object in turn; the preferences object must be initialized
    /// before the lines below read its music, SFX and language values.
    /// </summary>
    private void Start()
    {
        mLocalPreferencesData = new LocalPreferencesData();
        mLocalPreferencesData.Initialize();
        
        mLocalLoginData = new LocalLoginData();
        mLocalLoginData.Initialize();
        
        mLocalTutorialData = new LocalTutorialData();
        mLocalTutorialData.Initialize();

        mLocalChallengeData = new LocalChallengeData();
        mLocalChallengeData.Initialize();

        // The saved preferences apply from the start: the sound categories the options mute, and the selected language.
        if (BelmeZa.AudioManager.IsInstantiated)
        {
            // An enabled category gets volume 1 and a disabled one gets 0, so the options act as
            // on/off switches rather than levels; this block is skipped when no AudioManager
            // instance exists.
            BelmeZa.AudioManager.Instance.SetCategoryVolume(ESoundConfig.SoundCategory.Music.ToString(), mLocalPreferencesData.IsMusicEnabled ? 1 : 0);
            BelmeZa.AudioManager.Instance.SetCategoryVolume(ESoundConfig.SoundCategory.SFX.ToString(), mLocalPreferencesData.IsSFXEnabled ? 1 : 0);
        }
        // The same saved language sets both the active culture info and the localizer's language.
        LocalizationUtil.SetActiveCultureInfo(mLocalPreferencesData.SelectedLanguage);
        LocalizerManager.Instance.ChangeLanguage(mLocalPreferencesData.SelectedLanguage);
    }
    #endregion
    
    #region Getters & Setters

    /// <summary>
    /// Returns null until Start has run, as do the other three getters.
    /// </summary>
    public LocalPreferencesData PreferencesData
    {
        get { return mLocalPreferencesData; }
    }

    public LocalLoginData LoginData
    {
        get { return mLocalLoginData; }
    }

    public LocalTutorialData TutorialData
    {
        get { return mLocalTutorialData; }
    }

	public LocalChallengeData ChallengeData
	{
		get { return mLocalChallengeData; }
	}
	
    #endregion
}
