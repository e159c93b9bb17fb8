/// <summary>
/// Base for one weighted stage of loading. Subclasses implement Execute and set mProgress. They
/// report to the handler through NotifyLoadingStepUpdated while running and through
/// NotifyLoadingStepCompleted with an error code when done; Weight and Progress let the handler
/// combine the steps.
/// </summary>
public abstract class AbstractLoadingStep {
	
	public abstract string TrackingName			{ get; }
	
	protected ILoadingStepHandler mLoadingStepHandler;
	
	protected float mProgress;
	
	private int mStepWeight;

	public AbstractLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight) {
		mLoadingStepHandler = aLoadingStepHandler;
		mStepWeight = aStepWeight;
	}
	
	public int Weight {
		get { return mStepWeight; }
	}
	
	public float Progress {
		get { return mProgress; }
	}
	
	public abstract void Execute();
			
	protected void NotifyLoadingStepUpdated() {
		mLoadingStepHandler.OnLoadingStepProgress(this);
	}
	
	protected void NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode aErrorCode) {
		mLoadingStepHandler.OnLoadingStepCompleted(this, aErrorCode);
	}
}
