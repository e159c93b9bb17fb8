/*
 * Creates three handler objects from prefabs and the shared ad provider when the module is ready,
 * configures the handlers whenever templates update, and exposes all four through accessors. Other
 * code reaches them through MonoSingleton<AdModule>.Instance, as AdMobHandler does.
 * HandleModuleReady must run before HandleTemplateFilesUpdated, which calls into the handler
 * fields it assigns.
 */
using BelmeZa;
using UnityEngine;
using com.garrarel.slingo.templates;
using allalor.common.patterns;
using GoogleMobileAds.Api;
using Thanos.Ads;
using Thanos.Core;

////////////////////////////////////////////////////////////////////////////
// MODULE

public class AdModule : AbstractModule<AdModule>
{
	////////////////////////////////////////////////////////////////////////////
	// REFERENCES

	public RData m_GPNGameObjectRData;
    public RData m_AdMobGameObjectRData;
	public RData m_AdjustGameObjectRData;
	public RData m_PellaNoBIGameObjectRData;

    private Thanos.Ads.AdProvider _thanosAdProvider;

	private AdMobHandler mAdMobHandler;
	private AdjustHandler mAdjustHandler;
	private VELNOROHandler mVELNOROHandler;

	////////////////////////////////////////////////////////////////////////////
	// INITIALISATION
	
	protected override void HandleModuleReady()
	{

		// Each prefab is instantiated, its handler component taken, and the object kept across
		// scene loads with DontDestroyOnLoad so the handlers outlive the scene that created them.
		GameObject tGameObject = (GameObject)GameObject.Instantiate(m_AdMobGameObjectRData.target);
		mAdMobHandler = tGameObject.GetComponent<AdMobHandler>();
		GameObject.DontDestroyOnLoad(tGameObject);

		tGameObject = (GameObject)GameObject.Instantiate(m_AdjustGameObjectRData.target);
		mAdjustHandler = tGameObject.GetComponent<AdjustHandler>();
		GameObject.DontDestroyOnLoad(tGameObject);
	
		tGameObject = (GameObject)GameObject.Instantiate(m_PellaNoBIGameObjectRData.target);
		mVELNOROHandler = tGameObject.GetComponent<VELNOROHandler>();
		GameObject.DontDestroyOnLoad(tGameObject);

        // Handlers fetch this provider from the module when preloading or requesting ads, so those
        // calls depend on this step having run.
        _thanosAdProvider = AdProvider.Create(ThanosManager.Instance.Config, null, null);
	}
	
	protected override void HandleTemplateFilesUpdated()
	{
		// Only the AdMob settings come from templates, using the first AdMobConfig found; the two
		// configs below are built in code with isEnabled set to true.
		AdMobConfig tAdMobConfiguration = Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<AdMobConfig>();
		mAdMobHandler.SetConfiguration(tAdMobConfiguration);

		AdjustSDKConfig tAdjustSDKConfiguration = new AdjustSDKConfig ();
		tAdjustSDKConfiguration.isEnabled = true;
		mAdjustHandler.SetConfiguration (tAdjustSDKConfiguration);

	 	PellaNoBIConfig PellaNoBIConfig = new PellaNoBIConfig ();
		PellaNoBIConfig.isEnabled = true;
		mVELNOROHandler.SetConfiguration(PellaNoBIConfig);
	}

	////////////////////////////////////////////////////////////////////////////
	// HANDLES

	protected override void HandleUserSignedOut()
	{
	}

	////////////////////////////////////////////////////////////////////////////
	// ACCESSORS

    public Thanos.Ads.AdProvider ThanosAdProvider { get { return _thanosAdProvider; }}
	public AdMobHandler AdMob {get{return mAdMobHandler;}}
	public AdjustHandler Adjust {get{return mAdjustHandler;}}
	public VELNOROHandler PellaNoBI {get{return mVELNOROHandler;}}

}
