using BelmeZa;
using UnityEngine;

/// <summary>
/// Base view.
/// </summary>
public abstract class BaseView : UnityBehaviour
{
    /// <summary>
    /// Reference to the controller.
    /// </summary>
    protected BaseController mController;
    /// <summary>
    /// Reference to the ILocalizerManager.
    /// </summary>
    protected ILocalizerManager mLocalizer;

    /// <summary>
    /// Destroy function.
    /// </summary>
    protected abstract void Destroy();
	/// <summary>
	/// On model initialized function.
	/// </summary>
	/// <remark>Use to initialize the GUI with data present in the model.</remark>
	/// <param name="aModel">Model.</param>
	public abstract void OnModelInitialized(BaseModel aModel);
	/// <summary>
	/// On model ready function.
	/// </summary>
	/// <param name="aModel">Model.</param>
	public abstract void OnModelReady(BaseModel aModel);
	/// <summary>
	/// On Model Updated function.
	/// </summary>
	/// <remarks>When refreshing the GUI is required, implement this during a model update call.</remarks>
	/// <param name="aModel">Model.</param>
	public abstract void OnModelUpdated(BaseModel aModel);
	/// <summary>
	/// Localize function.
	/// </summary>
	/// <remark> Set textures in this method.</remark>
	protected abstract void Localize();
	/// <summary>
	/// Start function.
	/// </summary>
	/// <remark>Overriden function will be called in Unity's Start function.</remark>
	protected abstract void OnStart();

    /// <summary>
    /// Unity Destroy function.
    /// </summary>
    protected sealed override void OnDestroy()
    {
        // Subclasses cannot hook Unity's destroy here. Teardown happens in DestroyView, called by
        // BaseController.OnDestroy.
        base.OnDestroy();
    }
    /// <summary>
    /// Destroies the view.
    /// </summary>
    public void DestroyView()
    {
        // Remove the language handler first, since the localizer event keeps a reference to it
        // until then.
        mLocalizer.OnActiveLanguageChanged -= OnActiveLanguageChanged;
        // Counterpart of RegisterEvents. It is also called when StartView never ran, so overrides
        // must handle nothing being registered.
        UnregisterEvents();
        Destroy();
    }

    /// <summary>
    /// Awakes the view.
    /// </summary>
    public void AwakeView()
    {
        // Controller lookup happens before OnAwake, so overrides may use mController.
        FindController();
        // get the localizer reference
        mLocalizer = LocalizerManager.Instance;
        // register to the LocalizerManager OnActiveLanguageChanged event
        mLocalizer.OnActiveLanguageChanged += OnActiveLanguageChanged;
        OnAwake();
    }

    /// <summary>
    /// Finds the controller.
    /// </summary>
    protected virtual void FindController()
    {
        // Same-GameObject lookup that yields null otherwise. Override for other layouts.
        mController = GetComponent<BaseController>();
    }

    /// <summary>
    /// Awake function.
    /// </summary>
    /// <remark>Overriden function will be called in Unity's Awake function.</remark>
    protected virtual void OnAwake()
    {
        
    }

    /// <summary>
    /// Views sart.
    /// </summary>
    public void StartView()
    {
        // Text and textures are set before OnStart, and events are registered last, so input
        // cannot reach an unprepared view.
        Localize();
        OnStart();
        RegisterEvents();
    }

    /// <summary>
    /// This function is called when the active language is changed. Override this for handling custom active language changes.
    /// </summary>
    protected virtual void OnActiveLanguageChanged()
    {
    }

    /// <summary>
    /// Registers the events from the generic UI elements on the screen (touch, sound, etc...).
    /// </summary>
    protected virtual void RegisterEvents()
    {
    }

    /// <summary>
    /// Unregisters the events from the generic UI elements on the screen (touch, sound, etc...).
    /// </summary>
    protected virtual void UnregisterEvents()
    {
    }
}
