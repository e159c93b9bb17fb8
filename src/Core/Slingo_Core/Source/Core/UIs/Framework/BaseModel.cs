using System;

/// <summary>
/// Base model.
/// </summary>
/// <remark>Models are use to store and hold information used by a Controller and its View.</remark>
public abstract class BaseModel
{
    /// <summary>
    /// Occurs when mode lis ready.
    /// </summary>
    public event Action OnModelReady;
    /// <summary>
    /// Occurs when model is updated.
    /// </summary>
    public event Action OnModelUpdated;

    /// <summary>
    /// The Empty (Null Object pattern implementation) BaseModel.
    /// </summary>
    public static BaseModel Empty = new NullModel();

    /// <summary>
    /// Destroy function.
    /// </summary>
    /// <remark>Any class inheriting from this one should implement this function instead of destroy.</remark>
    protected abstract void Destroy();

    /// <summary>
    /// Destroies the it.
    /// </summary>
    public void DestroyModel() 
    { 
        // Both events are cleared before the subclass Destroy, so nothing raised during teardown
        // reaches listeners.
        OnModelReady = null;
        OnModelUpdated = null;
        Destroy();
    }

    /// <summary>
    /// Initializes the model.
    /// </summary>
    /// <remark>Any class inheriting from this one should implement this function.</remark>
    public virtual void Initialize() {}

    /// <summary>
    /// Fetches the required datas.
    /// </summary>
    /// <remark>Results should be notifed using the Observer pattern (using events).</remark>
    public virtual void FetchRequiredData() { OnRequiredDataFetched(); }

    /// <summary>
    /// By default the fetch completes at once and raises ready synchronously. Override
    /// FetchRequiredData to raise ready later.
    /// </summary>
    protected virtual void OnRequiredDataFetched() { RaiseModelReady(); }

    public void RaiseModelReady()
    {
        // With no subscribers, raising is a no-op.
        if (OnModelReady != null)
        {
            OnModelReady();
        }
    }
    public void RaiseModelUpdated()
    {
        if (OnModelUpdated != null)
        {
            OnModelUpdated();
        }
    }
}
