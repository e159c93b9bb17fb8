/*
 * Loads the game's template files in two phases driven by TemplateModule events: first the census,
 * which lists the files, then the files themselves. Each handler unsubscribes itself as soon as it
 * fires, and any error in either phase ends the step with TemplateFileFailed. Progress is the
 * number of files loaded divided by the census count.
 */
using UnityEngine;
using BelmeZa;

public class TemplatesLoadingStep : AbstractLoadingStep
{
	// Private member
	private int mTotalCensusItems;
	private int mLoadedCensusItems;

	// Constructor
	public TemplatesLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight) : base(aLoadingStepHandler, aStepWeight) { }
	
	// Public properties and methods
	public override string TrackingName { get { return "Templates"; } }
	
	public override void Execute()
	{
		// The census first: it names the template files to load.
		TemplateModule.Instance.OnTemplateCensusUpdated += OnTemplateCensusUpdated;
		TemplateModule.Instance.FetchLatestTemplateCensus();
	}

	private void OnTemplateCensusUpdated(ETemplateErrorCode aErrorCode)
	{
		// The handler removes itself before checking the result, so a later census update cannot
		// call it again.
		TemplateModule.Instance.OnTemplateCensusUpdated -= OnTemplateCensusUpdated;
		if (aErrorCode != ETemplateErrorCode.Success)
		{
			NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode.TemplateFileFailed);
			return;
		}

		// The census size is the denominator for progress: with 4 items, the second file loaded
		// sets progress to 2/4 = 0.5.
		mTotalCensusItems = TemplateModule.Instance.CensusItemsCount;
		mLoadedCensusItems = 0;
		// Both file handlers are subscribed before the fetch starts, so no file event is missed.
		TemplateModule.Instance.OnTemplateSingleFileUpdated += OnTemplateSingleFileUpdated;
		TemplateModule.Instance.OnTemplateFilesUpdated += OnTemplateFilesUpdated;

		TemplateModule.Instance.FetchLatestTemplates();
	}

	private void OnTemplateSingleFileUpdated()
	{
		mLoadedCensusItems++;
		mProgress = (float) (mLoadedCensusItems) / (float) (mTotalCensusItems);
		NotifyLoadingStepUpdated();
	}

	private void OnTemplateFilesUpdated(ETemplateErrorCode aErrorCode)
	{
		// Both file subscriptions are removed whatever the result.
		TemplateModule.Instance.OnTemplateSingleFileUpdated -= OnTemplateSingleFileUpdated;
		TemplateModule.Instance.OnTemplateFilesUpdated -= OnTemplateFilesUpdated;
		
		if (aErrorCode != ETemplateErrorCode.Success)
		{
			NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode.TemplateFileFailed);
		}
		else
		{
			// The session start event goes to Adjust only when every template file has loaded.
			AdModule.Instance.Adjust.TrackEvent(EAdjustEvent.SessionStart);
			NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode.Success);
		}
	}
}
