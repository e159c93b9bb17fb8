/*
 * Shows the title screen: the logo for the current resolution, a progress bar that follows the
 * model's smoothed progress, and a loading phrase that slides out and back in whenever the model
 * changes it. The phrase change is a chain: the model flags the update, the tween plays in reverse
 * to hide the label, its finish callback swaps in the new text and removes itself, and the tween
 * plays forward again.
 */
using UnityEngine;
using BelmeZa;

[RequireComponent(typeof(TitleController))]
public class TitleView : BaseGameView
{
	// Component fields
	[SerializeField]
	private RData m_SlingoLogoRData;
	[SerializeField]
	private UITexture m_SlingoLogoTexture;
	[SerializeField]
	private UIProgressBar m_ProgressBar;
	[SerializeField]
	private UILabel m_LoadingTextLabel;
	[SerializeField]
	private TweenPosition m_LabelTweenPosition;

	// Private members
	private TitleModel mModel;
	private EventDelegate mLoadingTextDelegate;

	// Public methods
	protected override void Destroy()
	{
		// Drops the logo texture and the pending tween callback before the base class cleanup
		// runs.
		m_SlingoLogoTexture.mainTexture = null;
		m_LabelTweenPosition.RemoveOnFinished(mLoadingTextDelegate);

		base.Destroy();
	}

	protected override void OnAwake()
	{
		// Resolves the logo for the current definition and uses its target as the texture.
		RData presenterLogoDefRData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_SlingoLogoRData);
		m_SlingoLogoTexture.mainTexture = presenterLogoDefRData.target as Texture;
	}

	// Protected properties
	private TitleController TypedController { get { return mController as TitleController; } }

	// Protected methods
	protected override void Localize()
	{
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
		// Keeps the typed model for the update handlers below.
		mModel = aModel as TitleModel;
	}

	public override void OnModelReady(BaseModel aModel)
	{
		// Shows the first phrase and plays the tween forward to reveal it.
		m_LoadingTextLabel.text = mModel.LoadingText;
		m_LabelTweenPosition.PlayForward();
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
		// Every update refreshes the bar, whether or not the phrase changed.
		m_ProgressBar.value = mModel.SmoothLoadingProgress;
		if(mModel.IsLoadingTextUpdated)
		{
			// The callback is kept so it can be removed once the hide finishes.
			mLoadingTextDelegate = EventDelegate.Add(m_LabelTweenPosition.onFinished, OnLoadingTextHidden);
			m_LabelTweenPosition.PlayReverse();
		}
	}

	private void OnLoadingTextHidden()
	{
		m_LoadingTextLabel.text = mModel.LoadingText;
		// Removing the callback here ensures that only hides started by a phrase change swap the
		// text.
		m_LabelTweenPosition.RemoveOnFinished(mLoadingTextDelegate);
		m_LabelTweenPosition.PlayForward();
	}

	protected override void OnStart() { }

}
