/// <summary>
/// Receives progress and completion, with a title error code, from loading steps.
/// </summary>
public interface ILoadingStepHandler
{
    void OnLoadingStepProgress(AbstractLoadingStep aLoadingStep);
    void OnLoadingStepCompleted(AbstractLoadingStep aLoadingStep, TitleModel.ETitleErrorCode aErrorCode);
}
