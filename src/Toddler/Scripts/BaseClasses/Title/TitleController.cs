/*
 * Drives the title screen. Once its model is ready, it starts loading after a short delay and then
 * acts on the result. On success it moves to the main menu or the login screen. On failure it
 * shows a popup, and closing that popup starts the loading again, so the user can retry as often
 * as needed.
 */
using UnityEngine;
using BelmeZa;

[RequireComponent(typeof(TitleView))]
public class TitleController : BaseController
{
	/// <summary>
	/// The delay, in seconds, between the model being ready and the loading starting.
	/// </summary>
	private const float DELAY_BEFORE_LOADING_START = 0.5f;

	// Properties
	private TitleView TypedView { get { return mView as TitleView; } }
	private TitleModel TypedModel { get { return mModel as TitleModel; } }

	// Public methods
	protected override void Destroy()
	{
		// Unsubscribes from the event that CreateModel subscribed to.
		TypedModel.OnLoadingCompleted -= OnLoadingCompleted;
	}

	/// <summary>
	/// Returns true and performs no navigation.
	/// </summary>
	public override bool ExecuteBackAction() { return true; }

	// Protected methods
	protected override void CreateModel()
	{
		mModel = new TitleModel();
		// The subscription is made as soon as the model exists, so no completion result is missed.
		TypedModel.OnLoadingCompleted += OnLoadingCompleted;
	}
	
	protected override void OnModelReady()
	{
		base.OnModelReady();
		// The model's StartLoading is called half a second later rather than immediately.
		AppManager.Instance.DelayCall(TypedModel.StartLoading, DELAY_BEFORE_LOADING_START);
	}

	private void OnLoadingCompleted(TitleModel.ETitleErrorCode aErrorCode)
	{
		switch (aErrorCode)
		{
		case TitleModel.ETitleErrorCode.Success:
			// The main menu needs a signed-in account: until then the login screen (which signs a saved login in) comes first.
			SlingoScreenManager.Instance.ChangeScreen(AuthenticationModule.Instance.UserDatabaseId > 0 ? EScreens.Game.MainMenuScreen : EScreens.Game.LoginScreen);
			// The boot's title, which no screen manager removes, leaves as it hands over.
			if (!SlingoScreenManager.Instance.ContainsScreen(this)) Destroy(gameObject);
			break;
		// A failed bundle download and a lack of disk space each get a specific message with a
		// retry button.
		case TitleModel.ETitleErrorCode.AssetBundlesFailed:
			GenericMessagePopupData assetBundleErrorPopupData = new GenericMessagePopupData();
			assetBundleErrorPopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
			assetBundleErrorPopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_DIDNTDOWNLOAD);
			assetBundleErrorPopupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_RETRY);
			assetBundleErrorPopupData.PopupClosedCallback = OnTitleScreenErrorPopupClosed;
			PopupManager.Instance.ShowPopup(assetBundleErrorPopupData);
			break;
		case TitleModel.ETitleErrorCode.NotEnoughDiskSpace:
			GenericMessagePopupData notEnoughDiskSpacePopupData = new GenericMessagePopupData();
			notEnoughDiskSpacePopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
			notEnoughDiskSpacePopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_NOTENOUGHPLACE);
			notEnoughDiskSpacePopupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_RETRY);
			notEnoughDiskSpacePopupData.PopupClosedCallback = OnTitleScreenErrorPopupClosed;
			PopupManager.Instance.ShowPopup(notEnoughDiskSpacePopupData);
			break;
		default:
			// Any other code, including TemplateFileFailed, shows the generic error popup.
			PopupManager.Instance.DisplayGenericError(OnTitleScreenErrorPopupClosed);
			break;
		}
	}

	private void OnTitleScreenErrorPopupClosed(EPopupResult aPopupResult)
	{
		// Restarts the model whatever result the popup returned.
		TypedModel.StartLoading();
	}
}
