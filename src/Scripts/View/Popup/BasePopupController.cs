/*
 * Base popup controller. It registers with the screen manager on start so the back button can
 * close it, and takes its AbstractPopupData from InitInfos. On close it runs the data's closed
 * callback before PopupManager removes and hides the screen.
 */
using System;

using BelmeZa;

public class BasePopupController : BaseController, IBackButtonManagable
{
	protected AbstractPopupData mPopupData;

	#region Memory management

	protected override void Destroy()
	{
		SlingoScreenManager.Instance.Unregister(this);
	}

	#endregion

	protected override void OnStart()
	{
		SlingoScreenManager.Instance.Register(this);
	}

	public virtual void ExecuteBackButton()
	{
		// Back closes with Okay, while CloseLastPopup uses Cancel.
		ClosePopup();
	}

	public override void InitInfos(object aInfos)
	{
		base.InitInfos(aInfos);
		if (aInfos is AbstractPopupData)
		{
			mPopupData = (AbstractPopupData)aInfos;
		}
		else
		{
			Logger.Log(ELogCategory.UI, "Invalid PopupData. Will use 'NullPopupData' instead.", ELogLevel.Warning);
			// The shared fallback keeps mPopupData non-null after InitInfos.
			mPopupData = NullPopupData.Empty;
		}
	}

	public AbstractPopupData PopupData
	{
		get { return mPopupData; }
	}

	public void ClosePopup()
	{
		ClosePopup(EPopupResult.Okay);
	}

	public virtual void ClosePopup(EPopupResult aPopupResult)
	{
		if (mPopupData != null && mPopupData.PopupClosedCallback != null)
		{
			mPopupData.PopupClosedCallback.Invoke(aPopupResult);
		}

        PopupManager.Instance.ClosePopupByUIScreen(this);
    }
}
