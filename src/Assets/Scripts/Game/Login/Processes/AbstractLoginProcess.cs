using System;
using BelmeZa;

/// <summary>
/// Runs a queue of commands and reports one ELoginErrorCode through OnProcessComplete.
/// </summary>
public abstract class AbstractLoginProcess {
    // Events --------------------------------------------
    public event Action<ELoginErrorCode> OnProcessComplete;

    // Attributes ----------------------------------------
    protected CommandQueue mCommandQueue;
    protected AbstractLoginData mLoginData;

    // Initialization -------------------------------------
    #region Initialization
    // Constructors -------
    #region Constructors
    public AbstractLoginProcess() {
        // Called from the base constructor, so overrides of Initialize and DefineCommands run
        // before any subclass constructor body.
        Initialize();
    }
    #endregion

    /// <summary>
    /// Defines the specific login commands for the given process.
    /// </summary>
    protected abstract void DefineCommands();
    

    /// <summary>
    /// Destroys the Login Process.
    /// </summary>
    public virtual void Destroy() {
        if (mCommandQueue != null) {
            // Detach first, so no queue completion reaches this process after Destroy.
            mCommandQueue.OnCommandQueueCompleted -= OnCommandQueueCompleted;
            mCommandQueue.Dispose();
            mCommandQueue = null;
        }

        mLoginData = null;
    }

    /// <summary>
    /// Initializes the instance.
    /// Feel free to override this method for special stuffs.
    /// </summary>
    protected virtual void Initialize() {
        CreateCommandQueue();
        DefineCommands();
    }

    /// <summary>
    /// Takes care or creating the commands queue.
    /// Useful to have it separated, for inheritance purposes.
    /// </summary>
    protected void CreateCommandQueue() {
        mCommandQueue = new CommandQueue();
        mCommandQueue.OnCommandQueueCompleted += OnCommandQueueCompleted;
    }
    #endregion

    // Login mechanics -------------------------------------
    #region Login mechanics
    /// <summary>
    /// Sets the login data that are needed by the process.
    /// </summary>
    /// <param name="aLoginData"></param>
    public void SetLoginData(AbstractLoginData aLoginData) {
        // Must be called before StartProcess, because commands read mLoginData when they run.
        mLoginData = aLoginData;
    }

    /// <summary>
    /// Starts the process, i.e. starts the underlying commands queue.
    /// </summary>
    public virtual void StartProcess() {
        // The queue is null after Destroy, so this throws on a destroyed process.
        mCommandQueue.Start();
    }

    /// <summary>
    /// Occurs when the command queue has completed all its commands.
    /// </summary>
    /// <param name="aIsSuccess">If set to <c>true</c> process success, <c>false</c> otherwise.</param>
    protected virtual void OnCommandQueueCompleted(bool aIsSuccess) {
        
        ELoginErrorCode loginErrorCode = ELoginErrorCode.Success;
        if (!aIsSuccess) {
            // Any queue failure maps to UnspecifiedError. Remaining commands are cleared before
            // reporting.
            loginErrorCode = ELoginErrorCode.UnspecifiedError;
	        mCommandQueue.ClearCommand();
        }
        
        NotifyCompletion(loginErrorCode);
    }

    /// <summary>
    /// Raises event <see cref="OnProcessComplete"/> event.
    /// </summary>
    protected virtual void NotifyCompletion(ELoginErrorCode aErrorCode) {
        // Subclasses call this directly to report a specific error without finishing the queue.
        if (OnProcessComplete != null) {
            OnProcessComplete(aErrorCode);
        }
    }
    #endregion
}
