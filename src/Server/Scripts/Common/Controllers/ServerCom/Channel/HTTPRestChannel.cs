/*
 * Sends requests one at a time with HttpWebRequest. If another request is in flight, Request<T>
 * queues the new one. Otherwise it marks the request current, builds the web request with the
 * stored token, writes the JSON body for POSTs and starts an asynchronous response, which a
 * coroutine on the AppManager singleton polls each frame. The coroutine enforces a 10 second
 * timeout, maps the HTTP status to a failure cause, deserializes the JSON and invokes the
 * callback. On completion, timeout or send failure, ExecuteNextQueuedRequest clears the current
 * slot and starts the oldest queued request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using allalor.common.json;

public class HTTPRestChannel : AbstractChannel
{
	#region Constants

	private const string AUTHORIZATION_HEADER_NAME = "Authorization";
	private const string PRAGMA_HEADER_VALUE = "no-cache";
	private const string CONTENT_TYPE_HEADER_VALUE = "text/json";


	private const string EMPTY_JSON_STRING = "{}";

	/// <summary>
	/// Compared against summed Time.deltaTime, so the limit counts scaled frame time, not
	/// wall-clock time.
	/// </summary>
	private const float CALL_TIMEOUT_DURATION = 10;

	protected const string REQUEST_LOG_STRING = "Outgoing Request ('{0}') >> {1}";
	protected const string RESPONSE_LOG_STRING = "Incoming Response ('{0}') >> {1}";
	protected const string FAILURE_LOG_STRING = "Failed Response (cause: '{0}', error: '{1}') >> {2}";
	#endregion

	#region Variables

	private List<PendingServerRequest> mPendingRequestQueue = new List<PendingServerRequest>();
	/// <summary>
	/// Non-null while a request is in flight; QueuePendingRequest uses it to decide whether to
	/// queue, and the queue list is drained first-in, first-out.
	/// </summary>
	private PendingServerRequest mCurrentPendingRequest;

	/// <summary>
	/// Sent as the Authorization header on every request; it stays empty until an authentication
	/// succeeds.
	/// </summary>
	private string mAuthenticationToken = string.Empty;

	#endregion

	#region Methods

	public HTTPRestChannel() : base(null)
	{
	}

	public override void Authenticate<T>(AuthenticateRequest aRequest, Action<T> aCallback)
	{
		mIsAuthenticating = true;
		mIsAuthenticated = false;

		// Wraps the caller's callback so the token and flags are updated before the caller sees
		// the response.
		Request<T>(aRequest, aServerResponse => OnAuthenticate(aServerResponse, aCallback));
	}

	/// <summary>
	/// Only a success code sets mIsAuthenticated and stores the token; on failure the earlier token
	/// stays in mAuthenticationToken. This runs only when the coroutine delivers a non-null
	/// response.
	/// </summary>
	private void OnAuthenticate<T>(T aServerResponse, Action<T> aCallback) where T : AuthenticateResponse
	{
		mIsAuthenticating = false;

		if(aServerResponse.IsSuccessCode)
		{
			mIsAuthenticated = true;

			UpdateAuthorizationToken(aServerResponse.Token);
		}

		if(aCallback != null)
		{
			aCallback(aServerResponse);
		}
	}

	private void UpdateAuthorizationToken(string aAuthorizationToken)
	{
		mAuthenticationToken = aAuthorizationToken;
	}

	/// <summary>
	/// Used when the queue drains, so queued requests run with T as AbstractResponse and are parsed
	/// by their runtime ResponseType.
	/// </summary>
	public override void Request(PendingServerRequest aRequest)
	{
		Request<AbstractResponse>(aRequest);
	}

	public override void Request<T>(AbstractRequest aRequest, Action<T> aCallback = null)
	{
		PendingServerRequest<T> pendingRequest = new PendingServerRequest<T>(aRequest, aCallback);

		Request<T>(pendingRequest);
	}

	public override void Request<T>(PendingServerRequest aRequest)
	{
		// Returns at once when queued; the request runs later through ExecuteNextQueuedRequest.
		if(QueuePendingRequest(aRequest))
		{
			return;
		}

		// A request needing authentication is not sent while unauthenticated: only the event
		// fires, the callback is not invoked, and the queue moves on.
		if(aRequest.AbstractRequest.IsAuthenticationRequired && ! mIsAuthenticated)
		{
			NotifyFailedServerRequest(aRequest, ERequestFailureCause.NotAuthenticated);

			ExecuteNextQueuedRequest();

			return;
		}

		// Set before any network work so that calls made meanwhile, including from callbacks, are
		// queued rather than sent in parallel.
		mCurrentPendingRequest = aRequest;

		LogRequest(aRequest.AbstractRequest);

		string outgoingJson = aRequest.AbstractRequest.Serialize();

		HttpWebRequest webRequest = GetNextAvailableRequest(aRequest, outgoingJson);

		IAsyncResult result = null;
		try
		{
		    // Write data (if it's a POST request)
            if (aRequest.IsPostRequest)
            {
                // GetRequestStream blocks until the body can be written. A StreamWriter over a
                // stream defaults to UTF-8 without a byte order mark, which matches the
                // ContentLength computed with Encoding.UTF8.
                using (Stream writeStream = webRequest.GetRequestStream())
                {
                    using (var tStreamWriter = new StreamWriter(writeStream))
                    {
                        tStreamWriter.Write(outgoingJson);
                        tStreamWriter.Flush();
                    }
                }
            }

		    result = webRequest.BeginGetResponse(delegate(IAsyncResult innerResult)
		    {
		    }, null);
		}
		catch (WebException ex)
		{
			LogResponseError(aRequest.AbstractRequest, ERequestFailureCause.Unknown, ex.Message);
			// The failure response is built from the request's declared ResponseType, cast to T
			// and handed to the callback with cause Unknown; result stays null, so no coroutine
			// starts.
			T failureResponse = Activator.CreateInstance(aRequest.AbstractRequest.ResponseType) as T;
			failureResponse.FlagRequestAsFailed(ERequestFailureCause.Unknown);
			aRequest.InvokeCallback(failureResponse);

			ExecuteNextQueuedRequest();
		}

		// Wait for the response, and parse it within a coroutine, so as to not block the main thread
		if (result != null)
		{
		    // The channel is not a MonoBehaviour, so the coroutine runs on the AppManager
		    // singleton.
		    BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(WaitCoroutine<T>(result, webRequest, aRequest));
		}
	}

    /// <summary>
    /// The URL is the server base plus the request's resource path, and the method is POST or GET
    /// per IsPostRequest. The token goes into Authorization as is. Keep-alive is off, so the
    /// connection closes after each call, and 100-continue is off, so a POST body goes out without
    /// waiting for a 100 reply.
    /// </summary>
    private HttpWebRequest GetNextAvailableRequest(PendingServerRequest aAbstractRequest, string aOutgoinJson)
	{
		string resourceURL = mServerURL + aAbstractRequest.AbstractRequest.GetResourceURL();
		HttpWebRequest httpRequest = (HttpWebRequest) HttpWebRequest.Create(resourceURL);

        httpRequest.Method = aAbstractRequest.IsPostRequest ? (WebRequestMethods.Http.Post) : (WebRequestMethods.Http.Get);

		// Disable caching
		httpRequest.Headers.Add(HttpRequestHeader.Pragma, PRAGMA_HEADER_VALUE);

		// Set the authentication token
		httpRequest.Headers.Add(AUTHORIZATION_HEADER_NAME, mAuthenticationToken);

		// Set format
		httpRequest.ContentType = CONTENT_TYPE_HEADER_VALUE;
		if (aAbstractRequest.IsPostRequest)
		{
			httpRequest.ContentLength = Encoding.UTF8.GetByteCount(aOutgoinJson);
		}
		httpRequest.ServicePoint.Expect100Continue = false;

		httpRequest.KeepAlive = false;

		return httpRequest;
	}

    private IEnumerator WaitCoroutine<T>(IAsyncResult aAsyncResult, HttpWebRequest aWebRequest, PendingServerRequest aRequest) where T : AbstractResponse
    {
        #region Wait for request completion / timeout

        // Wait for request completion or timeout
        float elapsedTime = 0;
        // Checked once per frame; the loop ends as soon as the async response completes.
        while (aAsyncResult.IsCompleted == false)
        {
            // Update elapsed
            elapsedTime += Time.deltaTime;

            // Check for timeout
            if (elapsedTime >= CALL_TIMEOUT_DURATION)
            {
                LogResponseError(aRequest.AbstractRequest, ERequestFailureCause.RequestTimedOut, "Timeout");
                // Aborting stops the pending response before the timed-out callback runs and the
                // queue advances.
                aWebRequest.Abort();

                T lTO = Activator.CreateInstance(aRequest.AbstractRequest.ResponseType) as T;
                lTO.FlagRequestAsFailed(ERequestFailureCause.RequestTimedOut);
                aRequest.InvokeCallback(lTO);

                ExecuteNextQueuedRequest();
                yield break;
            }

            yield return null;
        }

        #endregion

        #region Parsing

        // typedResponse stays null when the body is to be parsed; responseJSON stays "{}" unless a
        // success body was read.
        T typedResponse = null;
        string responseJSON = EMPTY_JSON_STRING;
        HttpWebResponse webResponse = null;
        try
        {
            // Retrieve web response
            webResponse = (HttpWebResponse)aWebRequest.EndGetResponse(aAsyncResult);

            Stream stremResponse = webResponse.GetResponseStream();

            ERequestFailureCause failureCause = GetRequestFailureCause(webResponse.StatusCode);
            switch (failureCause)
            {
                case ERequestFailureCause.None:
                {
                    // The reader detects encoding from byte order marks; an empty body is replaced
                    // by "{}" so the parser still gets JSON text.
                    using (StreamReader streamReader = new StreamReader(stremResponse, true))
                    {
                        responseJSON = streamReader.ReadToEnd();
                        if (string.IsNullOrEmpty(responseJSON))
                        {
                            responseJSON = EMPTY_JSON_STRING;
                        }
                    }

                    break;
                }
                // typedResponse is left null here, so after the listeners are told, this falls
                // through to parsing "{}", and the callback gets whatever that parse returns.
                case ERequestFailureCause.Unauthorized:
                {
                    mIsAuthenticated = false;
                    NotifyFailedServerRequest(aRequest, ERequestFailureCause.Unauthorized);
                    break;
                }
                case ERequestFailureCause.DuplicateConnection:
                {
                    mIsAuthenticated = false;
                    NotifyFailedServerRequest(aRequest, ERequestFailureCause.DuplicateConnection);
                    break;
                }
                // Any other cause, including Unknown, yields a failure response without reading
                // the body.
                default:
                {
                    typedResponse = Activator.CreateInstance(aRequest.AbstractRequest.ResponseType) as T;
                    typedResponse.FlagRequestAsFailed(failureCause);
                    break;
                }
            }

            // Close web response
            webResponse.Close();
            webResponse = null;
        }
        catch (WebException ex)
        {
            // HttpWebRequest raises WebException for error statuses such as 401 or 500, carrying
            // the response, so most non-success codes arrive here rather than in the switch above.
            HttpWebResponse webExResponse = ex.Response as HttpWebResponse;

            if (webExResponse != null)
            {
                ERequestFailureCause failureCause = GetRequestFailureCause((ex.Response as HttpWebResponse).StatusCode);
                if (failureCause == ERequestFailureCause.Unauthorized)
                {
                    mIsAuthenticated = false;
                    NotifyFailedServerRequest(aRequest, ERequestFailureCause.Unauthorized);
                    typedResponse = Activator.CreateInstance(aRequest.AbstractRequest.ResponseType) as T;
                    typedResponse.FlagRequestAsFailed(ERequestFailureCause.Unauthorized);
                } 
                else if (failureCause == ERequestFailureCause.DuplicateConnection)
                {
                    mIsAuthenticated = false;
                    NotifyFailedServerRequest(aRequest, ERequestFailureCause.DuplicateConnection);
                    typedResponse = Activator.CreateInstance(aRequest.AbstractRequest.ResponseType) as T;
                    typedResponse.FlagRequestAsFailed(ERequestFailureCause.DuplicateConnection);
                }
                else
                {
                    // Any other status is recorded as ResponseParsingFailed, whatever its code.
                    LogResponseError(aRequest.AbstractRequest, ERequestFailureCause.ResponseParsingFailed, ex.Message);
                    typedResponse = Activator.CreateInstance(aRequest.AbstractRequest.ResponseType) as T;
                    typedResponse.FlagRequestAsFailed(ERequestFailureCause.ResponseParsingFailed);
                }
                webExResponse.Close();
                webExResponse = null;
            }
            else
            {
                // No response at all, as when the host cannot be reached: the log names
                // ServerNotFound while the response carries ResponseParsingFailed.
                LogResponseError(aRequest.AbstractRequest, ERequestFailureCause.ServerNotFound, ex.Message);
                typedResponse = Activator.CreateInstance(aRequest.AbstractRequest.ResponseType) as T;
                typedResponse.FlagRequestAsFailed(ERequestFailureCause.ResponseParsingFailed);
            }
        }

        // Close web response
        if (webResponse != null)
        {
            // Covers a response that was obtained but not closed because an exception was thrown
            // after EndGetResponse returned.
            webResponse.Close();
            webResponse = null;
        }

        // Create the response from the JSON
        if (typedResponse == null)
        {
            // T is AbstractResponse for requests sent through the non-generic Request, including
            // those drained from the queue, so the concrete type comes from ResponseType.
            if (typeof(T) == typeof(AbstractResponse))
            {
                typedResponse = JSON.FromJson(responseJSON, aRequest.AbstractRequest.ResponseType) as T;
            }
            else
            {
                typedResponse = JSON.FromJson<T>(responseJSON);
            }
        }

        LogResponse(typedResponse, responseJSON);

        // A null result skips the callback, but the queue still advances below.
        if (typedResponse != null)
        {
            aRequest.InvokeCallback(typedResponse);
        }
        #endregion Parsing

        ExecuteNextQueuedRequest();
    }

	#endregion

	#region Helpers

	private bool QueuePendingRequest(PendingServerRequest aPendingRequest)
	{
		if(mCurrentPendingRequest != null)
		{
			mPendingRequestQueue.Add(aPendingRequest);

			return true;
		}

		return false;
	}

	/// <summary>
	/// The current slot is cleared first, so the Request call below is sent instead of being queued
	/// again.
	/// </summary>
	private void ExecuteNextQueuedRequest()
	{
		mCurrentPendingRequest = null;

		if(mPendingRequestQueue.Count > 0)
		{
			PendingServerRequest pendingRequest = mPendingRequestQueue[0];

			mPendingRequestQueue.RemoveAt(0);

			Request(pendingRequest);
		}
	}

	#endregion

	#region Logging

	protected virtual void LogRequest(AbstractRequest aRequest)
	{
		if(mIsLoggingRequests)
		{
			string logString = String.Format(REQUEST_LOG_STRING, aRequest.GetResourceURL(), aRequest);
			LogRequest(logString, ELogLevel.Info);
		}
	}

	protected virtual void LogResponse(AbstractResponse aResponse, string aIncomingJson)
	{
		if(mIsLoggingResponses)
		{
			// The first placeholder receives the raw JSON and the second the parsed response.
			string logString = String.Format(RESPONSE_LOG_STRING, aIncomingJson, aResponse);
			LogResponse(logString, ELogLevel.Info);
		}
	}

	protected virtual void LogResponseError(AbstractRequest aRequest, ERequestFailureCause aRequestFailureCause, string aMessage)
	{
		if(mIsLoggingResponses == true)
		{
			string logString = String.Format(FAILURE_LOG_STRING, aRequestFailureCause, aMessage, aRequest);
			LogResponse(logString, ELogLevel.Error);
		}
	}

	/// <summary>
	/// An Unknown mapping is reported with Debug.LogError regardless of the logging switches, and
	/// is still returned.
	/// </summary>
	private ERequestFailureCause GetRequestFailureCause(HttpStatusCode aHTTPStatusCode)
	{
		ERequestFailureCause requestFailureCause = WWWUtil.GetRequestFailureCause(aHTTPStatusCode);

		if(requestFailureCause == ERequestFailureCause.Unknown)
		{
			Debug.LogError("##### ServerComManager::GetRequestFailureCause >> Unsupported HTTP Code '" + aHTTPStatusCode + "', please fix.");
		}

		return requestFailureCause;
	}
	#endregion
}
