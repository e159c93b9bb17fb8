/*
 * Wraps TemplateModule.CheckForUpdates for the UI. It shows a basic waiter, turns the module's
 * result codes into two events, and records whether the templates ended up current. UpdateStarted
 * raises OnUpdateRequired and keeps the waiter up; a later completion or failure hides it and
 * raises OnUpdateComplete.
 */
using System;

public class TemplateUpdater : IDestroyable {
	public event Action<TemplateUpdater> OnUpdateRequired;
	public event Action<TemplateUpdater> OnUpdateComplete;
	private bool mIsUpdateSuccessful;
	
	public void Destroy() {
		OnUpdateRequired = null;
		OnUpdateComplete = null;
	}
	
	public bool IsUpdateSuccessful {
		get { return mIsUpdateSuccessful; }
	}
	
	public void CheckForUpdates() {
		mIsUpdateSuccessful = false;
		WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
		TemplateModule.Instance.OnCheckForUpdateComplete += OnCheckForUpdateComplete;
		TemplateModule.Instance.CheckForUpdates();
	}
	
	private void OnCheckForUpdateComplete(ETemplateErrorCode aErrorCode) {
		switch (aErrorCode) {
		case ETemplateErrorCode.NoUpdateRequire:
		case ETemplateErrorCode.UpdateComplete:
			WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
			mIsUpdateSuccessful = true;
			RaiseUpdateComplete();
			break;
		// The waiter stays visible, since UpdateComplete or UpdateFailed follows once the module's
		// file loading reports.
		case ETemplateErrorCode.UpdateStarted:
			RaiseUpdateRequired();
			break;
		// Failures also complete, but IsUpdateSuccessful stays false from the reset in
		// CheckForUpdates.
		case ETemplateErrorCode.UpdateFailed:
		case ETemplateErrorCode.CensusInformationNotFetched:
			WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
			RaiseUpdateComplete();
			break;
		}
	}
	
	private void RaiseUpdateRequired() {
		if (OnUpdateRequired != null) {
			OnUpdateRequired(this);
		}
	}
	
	private void RaiseUpdateComplete() {
		if (OnUpdateComplete != null) {
			OnUpdateComplete(this);
		}
	}
}
