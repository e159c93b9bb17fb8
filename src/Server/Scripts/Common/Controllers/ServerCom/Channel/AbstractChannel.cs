/*
 * Base for server channels: it holds the text encoding (UTF-8 unless one is given), the server
 * base URL, a shared request header dictionary, authentication flags and two logging switches. It
 * also exposes events that subclasses fire through RaiseAuthenticationCompleted and
 * NotifyFailedServerRequest. The constructor calls Initialize, which creates the header dictionary
 * and then invokes the virtual OnInitializationDone hook, so an override can add headers. That
 * hook runs inside the base constructor, before any subclass constructor body.
 */
using System;
using System.Collections.Generic;
using System.Text;

public abstract class AbstractChannel : IDestroyable
{
    #region Constants

    /// <summary>
    /// Joins host and port with a colon, e.g. "h" and 8080 give "h:8080".
    /// </summary>
    private const string SERVER_URL_FORMAT = "{0}:{1}";

    #endregion

    #region Variables

    protected Encoding mEncoding;

    /// <summary>
    /// Prefix for every request URL; it stays null until SetServerURL is called.
    /// </summary>
    protected string mServerURL;
    /// <summary>
    /// Created in Initialize, so it exists before OnInitializationDone runs; Destroy clears it
    /// rather than dropping it.
    /// </summary>
    protected Dictionary<string, string> mRequestHeaders;

    protected bool mIsAuthenticated;
    protected bool mIsAuthenticating;

    /// <summary>
    /// Both switches start false and can only be turned on, through EnableRequestsLog and
    /// EnableResponsesLog.
    /// </summary>
    protected bool mIsLoggingRequests;
    protected bool mIsLoggingResponses;

    private static Encoding mDefaultEncoding = Encoding.UTF8;

    #endregion

    #region Events

    public event Action<AuthenticateResponse> OnAuthenticated;

    public event Action<PendingServerRequest, ERequestFailureCause> OnServerRequestFailed;

    #endregion

    #region Properties

    public string ServerURL
    {
        get { return mServerURL; }
    }

    public bool IsAuthenticated
    {
        get { return mIsAuthenticated; }
    }

    public bool IsAuthenticating
    {
        get { return mIsAuthenticating; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// A null encoding falls back to the shared UTF-8 default; Initialize runs last, so the hook
    /// already sees mEncoding.
    /// </summary>
    public AbstractChannel(Encoding aEncoding = null)
    {
        if (aEncoding == null)
        {
            aEncoding = mDefaultEncoding;
        }

        mEncoding = aEncoding;

        Initialize();
    }

    /// <summary>
    /// Drops every event subscriber and empties the header dictionary; overrides call this after
    /// their own cleanup.
    /// </summary>
    public virtual void Destroy()
    {
        OnAuthenticated = null;
        OnServerRequestFailed = null;

        mRequestHeaders.Clear();
    }

    protected void Initialize()
    {
        CreateHeaders();

        OnInitializationDone();
    }

    protected virtual void OnInitializationDone()
    {

    }

    public abstract void Authenticate<T>(AuthenticateRequest aRequest, Action<T> aCallback) where T : AuthenticateResponse;

    public abstract void Request(PendingServerRequest aPendingServerRequest);
    public abstract void Request<T>(PendingServerRequest aPendingServerRequest) where T : AbstractResponse;

    public abstract void Request<T>(AbstractRequest aRequest, Action<T> aCallback = null) where T : AbstractResponse;

    /// <summary>
    /// A port of zero or below means the DNS string is used as is, e.g. ("h", 0) gives "h".
    /// </summary>
    public void SetServerURL(string aDNS, int aPort)
    {
        if (aPort > 0)
        {
            mServerURL = string.Format(SERVER_URL_FORMAT, aDNS, aPort);
        }
        else
        {
            mServerURL = aDNS;
        }
    }

    public void EnableRequestsLog()
    {
        mIsLoggingRequests = true;
    }

    public void EnableResponsesLog()
    {
        mIsLoggingResponses = true;
    }

    private void CreateHeaders()
    {
        mRequestHeaders = new Dictionary<string, string>();
    }
	#endregion

	#region Notifications to listeners

	protected virtual void RaiseAuthenticationCompleted(AuthenticateResponse aAuthenticationResponse)
	{
		if(OnAuthenticated != null)
		{
			OnAuthenticated(aAuthenticationResponse);
		}
	}

	protected void NotifyFailedServerRequest(PendingServerRequest aPendingServerRequest, ERequestFailureCause aRequestFailureCause)
	{
		if(OnServerRequestFailed != null)
		{
			OnServerRequestFailed(aPendingServerRequest, aRequestFailureCause);
		}
	}

	#endregion

	#region Logging

	protected void LogRequest(string aMessage, ELogLevel aLogLevel)
	{
		if(mIsLoggingRequests)
		{
			Logger.Log(ELogCategory.ServerCom, aMessage, aLogLevel, false);
		}
	}

	protected void LogResponse(string aMessage, ELogLevel aLogLevel)
	{
		if(mIsLoggingResponses)
		{
			Logger.Log(ELogCategory.ServerCom, aMessage, aLogLevel, false);
		}
	}

	#endregion
}
