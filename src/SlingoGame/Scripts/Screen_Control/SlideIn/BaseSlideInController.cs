/*
 * Controller base for slide-in screens. While alive it is registered with the screen manager for
 * back-button handling. It keeps the slide-in data passed to InitInfos and closes through
 * SlideInManager.
 */
using UnityEngine;
using BelmeZa;

public abstract class BaseSlideInController : BaseController, IBackButtonManagable
{
	protected AbstractSlideInData mSlideInData;

	protected override void Destroy()
	{
		SlingoScreenManager.Instance.Unregister(this);
	}

	protected override void OnStart()
	{
		SlingoScreenManager.Instance.Register(this);
	}

	public virtual void ExecuteBackButton()
	{
		this.CloseSlideIn();
	}

	public override void InitInfos(object aInfos)
	{
		base.InitInfos(aInfos);
		// Anything else, null included, is replaced by the shared empty data, so mSlideInData is
		// never null after this call.
		if (aInfos is AbstractSlideInData)
		{
			this.mSlideInData = (AbstractSlideInData)aInfos;
		}
		else
		{
			Logger.Log(ELogCategory.UI, "Invalid SlideInData. Will use 'NullSlideInData' instead.", ELogLevel.Warning, false);
			this.mSlideInData = NullSlideInData.Empty;
		}
	}

	public AbstractSlideInData SlideInData
	{
		get
		{
			return this.mSlideInData;
		}
	}

	public virtual void CloseSlideIn()
	{
		if (this.mSlideInData != null && this.mSlideInData.ScreenClosedCallback != null)
		{
			this.mSlideInData.ScreenClosedCallback(this);
		}
		MonoSingleton<SlideInManager>.Instance.CloseSlideInByUIScreen(this);
	}
}
