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

    protected override void Init()
    {
    }

    #endregion

    #region Unity Methods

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
    }
    #endregion
    
    #region Getters & Setters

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
