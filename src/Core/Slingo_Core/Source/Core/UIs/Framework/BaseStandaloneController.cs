using BelmeZa;
using UnityEngine;
/// <summary>
/// Base controller.
/// </summary>
public abstract class BaseStandaloneController : UnityBehaviour
{
    /// <summary>
    /// Reference to the BaseModel 
    /// </summary>
    protected BaseModel mModel;
    /// <summary>
    /// Reference to the BaseStandaloneView 
    /// </summary>
    protected BaseStandaloneView mView;

    /// <summary>
    /// Destroy function.
    /// </summary>
    /// <remark>Any class inheriting from this one should implement this function instead of the Unity one.</remark>
    protected abstract void Destroy();

    /// <summary>
    /// Unity Destroy function.
    /// </summary>
    protected sealed override void OnDestroy()
    {
        // destroy self
        Destroy();
        // destroy view and model
        mView.DestroyView();

        // Null when Start never ran, since the model is only created there.
        if(mModel != null)
        {
            // Detach before DestroyModel, which also clears all of the model's handlers.
            mModel.OnModelUpdated -= OnModelUpdated;
            mModel.DestroyModel();
        }
        
        base.OnDestroy();
    }

    /// <summary>
    /// Unity's Awake function.
    /// </summary>
    private void Awake()
    {
        // Looks only on this GameObject. A missing view is logged, and AwakeView below still
        // relies on it.
        mView = GetComponent<BaseStandaloneView>();
        if(mView == null)
        {
            Logger.Log(ELogCategory.UI, "BaseStandaloneView and BaseStandaloneController should be on the same GameObject.", ELogLevel.Error);
        }
        // Subclass OnAwake comes before the view's AwakeView.
        OnAwake();
        mView.AwakeView();
    }

    /// <summary>
    /// Awake function.
    /// Called in the Unity Awake function.
    /// </summary>
    /// <remark>Any class inheriting from this one should implement this function instead of the Unity one.</remark>
    protected virtual void OnAwake(){}

    /// <summary>
    /// Unity's Start function.
    /// </summary>
    private void Start()
    {
        // Model creation and initialization precede OnStart and StartView, so both can read a
        // ready-to-use model.
        CreateModel();
        InitializeModel();
        OnStart();
        mView.StartView();
        //once everything is loaded, fetch the remaining datas
        mModel.OnModelReady += OnModelReady;
        // The ready handler is attached after StartView. With the default model, ready fires
        // during this call.
        mModel.FetchRequiredData();
    }

    /// <summary>
    /// Start function.
    /// Called in the Unity Start function.
    /// </summary>
    /// <remark>Any class inheriting from this one should implement this function instead of the Unity one.</remark>
    protected virtual void OnStart(){}

    /// <summary>
    /// Executes the back action.
    /// </summary>
    /// <returns><c>true</c> If the screen handled the back button action, <c>false</c> otherwise.</returns>
    /// <remark>Used on Android back button.</remark>
    public virtual bool ExecuteBackAction()
    {
        return false;
    }

    /// <summary>
    /// Creates the model.
    /// </summary>
    /// <remark>Any class inheriting from this one should implement this function to create it's model.</remark>
    protected virtual void CreateModel()
    {
        // Falls back to the shared static NullModel, whose events are shared by every controller
        // using it.
        mModel = BaseModel.Empty;
    }

    /// <summary>
    /// Initializes the model.
    /// </summary>
    /// <remark>Any class inheriting from this one should implement this function to initialize it's model.</remark>
    protected virtual void InitializeModel()
    {
        // Subscribe before Initialize so any update raised while initializing is forwarded to the
        // view.
        mModel.OnModelUpdated += OnModelUpdated;
        mModel.Initialize();
        mView.OnModelInitialized(mModel);
    }

    /// <summary>
    /// Executed on model ready.
    /// </summary>
    protected virtual void OnModelReady()
    {
        // Detaches on the first ready, so the view gets OnModelReady at most once through this
        // handler.
        mModel.OnModelReady -= OnModelReady;
        mView.OnModelReady(mModel);
    }
    
    /// <summary>
    /// Executed on model updated.
    /// </summary>
    protected virtual void OnModelUpdated()
    {
        mView.OnModelUpdated(mModel);
    }
}
