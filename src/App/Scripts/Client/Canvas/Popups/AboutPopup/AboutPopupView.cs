/*
 * Fills the About popup: at awake it loads the logo texture from m_LogoRData, and Localize sets
 * the title, the okay label and a version line built from a localized template. The okay button's
 * clicks go straight to AboutPopupController, which records the result and slides the popup out.
 */
using UnityEngine;

/// <summary>
/// About popup view.
/// Listens for an EPopupState and slides the popup into the required position.
/// </summary>
[RequireComponent(typeof(AboutPopupController))]
public class AboutPopupView : PopupSlideView
{
    #region Exposed

    public  UITexture   m_LogoTexture   = null;
    public  BelmeZa.RData m_LogoRData       ;

	public UILabel m_TitleLabel = null;
	public UILabel m_VersionLabel = null;
	public LabelButton m_OkayButton = null;

	#endregion

	#region Non-exposed

    private const string VERSION_REPLACEMENT_TAG = "[versionnumber]";

	#endregion

	#region StandaloneView Impl

    protected override void Destroy()
    {
        // Dropping the texture reference on destroy keeps the UITexture from holding on to the
        // logo.
        m_LogoTexture.mainTexture = null;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // The serialized RData is passed through NGUIRetinaManager.ConvertRDataToCurrenDef first,
        // and the returned RData's target, cast to Texture, becomes the logo; a target that is not
        // a Texture gives a null texture.
        BelmeZa.RData l_LogoRData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_LogoRData);
        m_LogoTexture.mainTexture = l_LogoRData.target as Texture;
    }

	private AboutPopupController TypedController
	{
		get { return mController as AboutPopupController; }
	}

	protected override void Localize()
	{
		m_TitleLabel.text = EAboutStringId.GetString(EAboutStringId.ABOUT_TITLE_ABOUT);
		m_OkayButton.Label.text = EAboutStringId.GetString(EAboutStringId.ABOUT_BTN_OK);

		string aVersionText = EAboutStringId.GetString(EAboutStringId.ABOUT_LABEL_VERSION);
        // Every occurrence of the [versionnumber] tag in the localized text is replaced by
        // AppManager's m_GameVersion.
        aVersionText = aVersionText.Replace(VERSION_REPLACEMENT_TAG, BelmeZa.MonoSingleton<AppManager>.Instance.m_GameVersion);

        m_VersionLabel.text = aVersionText;
	}
	#endregion

	#region Events

	protected override void RegisterEvents()
	{
		UIEventListener.Get(m_OkayButton.gameObject).onClick += TypedController.OnOkayButtonClicked;
	}

	protected override void UnregisterEvents()
	{        
        UIEventListener.Get(m_OkayButton.gameObject).onClick -= TypedController.OnOkayButtonClicked;
	}

	#endregion

}
