/*
 * Base popup view that uses the BasePopupController on the same GameObject as its controller; the
 * model and start hooks do nothing.
 */
using UnityEngine;

public abstract class BasePopupView : BaseView
{
	protected BasePopupController mController;

	protected BasePopupView() : base() { }

	protected override void FindController()
	{
		mController = GetComponent<BasePopupController>();
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
	}

	public override void OnModelReady(BaseModel aModel)
	{
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
	}

	protected override void OnStart()
	{
	}
}
