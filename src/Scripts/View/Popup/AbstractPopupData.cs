using System;

using BelmeZa;

/// <summary>
/// Settings for one popup request, read by PopupManager and the popup's controller.
/// </summary>
public abstract class AbstractPopupData
{
	//Common data
	public ScreenManager.Layer TargetLayer;
	public int Priority;
	public object RawData;
	public Action<UIScreen> ScreenLoadedCallback;
	public Action<EPopupResult> PopupClosedCallback;

	public float AutoCloseDuration;
	public EPopupResult AutoClosePopupResult;

	public abstract EScreens.Popup GetPopupType();

	/// <summary>
	/// When the popup is opened, the manager adds it to the list of active popups if this is set.
	/// </summary>
	public bool IsAddedToActiveList = true;
}
