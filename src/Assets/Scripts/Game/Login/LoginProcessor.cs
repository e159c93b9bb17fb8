using System;
using ObreVik;

/// <summary>
/// Defines a Login Process, and able to start the actual process.
/// Will also redirect login callbacks to the appropriate UI component.
/// </summary>
public class LoginProcessor : IDestroyable {
    // Attributes ----------------------------
    private ELoginProcessType mSelectedLoginProcessType;
    private AbstractLoginProcess mLoginProcess;
    
    // Events --------------------------------
    public event Action<ELoginErrorCode> OnLoginProcessComplete;
    
    // Methods - Public --------------------------
    #region Public Methods
    public void Destroy() {
        OnLoginProcessComplete = null;
        if (mLoginProcess != null) {
            // Unsubscribe before destroying, so a late completion from the old process never
            // reaches this processor.
            mLoginProcess.OnProcessComplete -= OnProcessComplete;
            mLoginProcess.Destroy();
            mLoginProcess = null;
        }
    }
    #endregion

    // Properties ----------------------------
    public ELoginProcessType SelectedLoginProcess {
        get { return mSelectedLoginProcessType; }
    }

    // Methods - Properties ----------------------------
    #region Public Methods
    public void Login(ELoginProcessType aLoginProcessType, AbstractLoginData aLoginData = null) {
        LaunchLoginProcess(aLoginProcessType, aLoginData);
    }
    #endregion

    // Login mechanics ----------------------------------------------------
    #region Login mechanics
    /// <summary>
    /// Launches the login process computations, in function of the 
    /// given login process.
    /// </summary>
    /// <param name="aLoginProcessType"></param>
    private void LaunchLoginProcess(ELoginProcessType aLoginProcessType, AbstractLoginData aLoginData) {
        mSelectedLoginProcessType = aLoginProcessType;
        // A new login replaces any process still running. Its handler is detached first, so only
        // the newest process can report.
        if (mLoginProcess != null) {
            mLoginProcess.OnProcessComplete -= OnProcessComplete;
            mLoginProcess.Destroy();
        }
        // The created class must derive from AbstractLoginProcess and have a public parameterless
        // constructor.
        mLoginProcess = GetAppropriateLoginProcess(aLoginProcessType);

        // Without data the process keeps null login data. Email logins need it, because
        // EmailLoginProcess reads Email and Password from it.
        if (aLoginData != null) {
            mLoginProcess.SetLoginData(aLoginData);
        }
        // Subscribe before starting, in case the queue completes during StartProcess.
        mLoginProcess.OnProcessComplete += OnProcessComplete;
        mLoginProcess.StartProcess();
    }

    /// <summary>
    /// Uses the login process type to find the 
    /// appropriate login process class, and creates
    /// an instance of it.
    /// </summary>
    /// <returns>
    /// An instance of a login process class.
    /// </returns>
    /// <param name="aLoginProcessType">The needed login process type.</param>
    private AbstractLoginProcess GetAppropriateLoginProcess(ELoginProcessType aLoginProcessType) {
        LoginProcessAttribute loginProcessAttribute = aLoginProcessType.GetAttribute<LoginProcessAttribute>();
        Type loginProcessClassType = loginProcessAttribute.LoginClass;

        if (loginProcessClassType == null) {
            throw new NullReferenceException("Login Process for type \'" + aLoginProcessType + "\' not found.");
        }

        // The constructor runs Initialize, so the command queue is built here, before login data
        // is set.
        return (AbstractLoginProcess)Activator.CreateInstance(loginProcessClassType);
    }

    /// <summary>
    /// Callback called when the underlying login process has actually completed.
    /// </summary>
    private void OnProcessComplete(ELoginErrorCode aLoginErrorCode) {
        // The finished process is released before the event is raised, so a listener may call
        // Login again right away.
        mLoginProcess.OnProcessComplete -= OnProcessComplete;
        mLoginProcess.Destroy();
        mLoginProcess = null;
        RaiseProcessCompleted(aLoginErrorCode);
    }

    /// <summary>
    /// Raises the <see cref="OnLoginProcessComplete"/> event.
    /// </summary>
    private void RaiseProcessCompleted(ELoginErrorCode aLoginErrorCode) {
        if (OnLoginProcessComplete != null) {
            OnLoginProcessComplete(aLoginErrorCode);
        }
    }
    #endregion
}
