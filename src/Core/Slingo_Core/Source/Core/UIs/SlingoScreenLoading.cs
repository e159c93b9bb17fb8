using BelmeZa;

/// <summary>
/// The completion hook does nothing here. Subclasses override it to react when loading is flagged
/// done.
/// </summary>
public class SlingoScreenLoading : UIScreenLoading
{
    #region Public API
    /// <summary>
    /// Flags the loading screen as completed.
    /// </summary>
    public virtual void FlagScreenLoadingAsCompleted() {}
    #endregion
}
