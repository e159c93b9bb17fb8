/*
 * Shows debug overlays on a screen. In developer environments, Start shows the game version and
 * the selected server name, and the name label then follows every environment change. FPS and
 * memory labels and the cheats button are set up by methods marked Conditional, so calls to them
 * compile away unless SHOW_FPS or SHOW_CHEATS is defined. Update refreshes each counter label only
 * once its tracker exists.
 */
using BelmeZa;
using UnityEngine;

public class FirstCameraScreen : UIScreen
{
    [SerializeField]
    private UILabel m_FPSCounterLabel;
    [SerializeField]
    private float m_FPSUpdateInterval;

    /// <summary>
    /// Formats to one decimal place, so 59.94 is shown as "59.9 FPS".
    /// </summary>
    private const string FPS_STRING_FORMAT = "{0:0.0} FPS";
    
    [SerializeField]
    private UILabel _memoryCounterLabel;
    private const string MEMORY_STRING_FORMAT = "Mem: {0:0.0} MB";


    public UILabel m_GameVersionLabel;
    public UILabel m_ServerNameLabel;
    public LabelButton m_CheatsButton;
    
    private FPSTracker mFPSTracker;
    private MemoryCounter _memoryCounter;

    /// <summary>
    /// Removes the click handler added by AttachCheatsButton; removing a delegate that was never
    /// added has no effect.
    /// </summary>
    protected override void OnDestroy()
    {
        if (m_CheatsButton != null)
        {
            UIEventListener.Get(m_CheatsButton.gameObject).onClick -= OnCheatsButtonClicked;
        }

        base.OnDestroy();
    }

    protected void Start()
    {
        if(EnvironmentUtil.IsDeveloperEnvironment)
        {
            AttachGameVersion();
            AttachServerName();
        }
    }

    [System.Diagnostics.Conditional("SHOW_FPS")]
    private void Update()
    {
        // Each tracker stays null until its Attach method runs, so these checks skip it until
        // then; memory is refreshed every frame, FPS only when the tracker reports an update.
        if(mFPSTracker != null)
        {
            mFPSTracker.Update();

            if(mFPSTracker.IsUpdated)
            {
                m_FPSCounterLabel.text = string.Format(FPS_STRING_FORMAT, mFPSTracker.FPS);
            }
        }

        if (_memoryCounter != null)
        {
            _memoryCounterLabel.text = string.Format(MEMORY_STRING_FORMAT, _memoryCounter.GetAllocatedMemory());
        }
    }

    [System.Diagnostics.Conditional("SHOW_FPS")]
    private void AttachFPSCounter()
    {
        mFPSTracker = new FPSTracker(MonoSingleton<AppManager>.Instance.m_TargetFPS, m_FPSUpdateInterval);
        m_FPSCounterLabel.gameObject.SetActive(true);
    }

    [System.Diagnostics.Conditional("SHOW_FPS")]
    private void AttachMemoryCounter()
    {
        _memoryCounter = new MemoryCounter();
        _memoryCounterLabel.gameObject.SetActive(true);
    }

    [System.Diagnostics.Conditional("SHOW_CHEATS")]
    private void AttachCheatsButton()
    {
        // The button is shown before the handler is subscribed; OnDestroy undoes the subscription.
        m_CheatsButton.gameObject.SetActive(true);
        UIEventListener.Get(m_CheatsButton.gameObject).onClick += OnCheatsButtonClicked;
    }

    private void OnCheatsButtonClicked(GameObject aGameObject)
    {
        MonoSingleton<CheatModule>.Instance.ToggleCheatConsole();
        MonoSingleton<AppManager>.Instance.CustomerService.SendEvent("cheating");
    }

    private void AttachGameVersion()
    {
        m_GameVersionLabel.gameObject.SetActive(true);
        // Prefixes a v, so version 1.2 is shown as v1.2.
        m_GameVersionLabel.text = string.Format("v{0}", MonoSingleton<AppManager>.Instance.m_GameVersion);
    }

    private void AttachServerName()
    {
        m_ServerNameLabel.gameObject.SetActive(true);
        UpdateServerName();

        // The label is filled once immediately, and this subscription then keeps it current on
        // each environment change.
        MonoSingleton<ServerComManager>.Instance.OnSelectedEnvironmentChanged += UpdateServerName;
    }

    private void UpdateServerName()
    {
        m_ServerNameLabel.text = MonoSingleton<ServerComManager>.Instance.m_SelectedEnvironment.selectedConfigName;
    }
}
