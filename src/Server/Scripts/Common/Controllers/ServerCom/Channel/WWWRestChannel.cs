using System;
using System.Collections;
using System.Net;
using allalor.common.json;
using UnityEngine;

public class WWWRestChannel : AbstractChannel
{
	#region Constants

	private const string AUTHORIZATION_HEADER_NAME = "Authorization";

	private const string EMPTY_JSON_STRING = "{}";

	// Unity's WWW doesn't always sets the status code in the response header
	private const string STATUS_HEADER_NAME = "STATUS";

	// Instead, it sometimes sets the status code in the NULL header
	private const string NULL_HEADER_NAME = "NULL";

	protected const string REQUEST_LOG_STRING = "Outgoing Request ('{0}') >> {1}";
	protected const string RESPONSE_LOG_STRING = "Incoming Response ('{0}') >> {1}";
	protected const string FAILURE_LOG_STRING = "Failed Response (cause: '{0}', error: '{1}') >> {2}";

	/// <summary>
	/// Seconds of summed Time.deltaTime before a request is reported as timed out.
	/// </summary>
	protected const float SERVER_CALL_TIMEOUT_DURATION = 10;

	#endregion

	#region Variables

	private float mServerCallTimeoutDuration;
	/// <summary>
	/// Minimum time before isDone is looked at; with 0, the wait branch is taken only while
	/// ElapsedDuration is still at most 0.
	/// </summary>
	private float mServerCallDelayDuration;

	#endregion

	#region Methods

	public WWWRestChannel() : base()
	{
	}

	/// <summary>
	/// Runs inside the base constructor, after the header dictionary exists.
	/// </summary>
	protected override void OnInitializationDone()
	{
		mRequestHeaders.Add("Content-Type", "text/json");
		mServerCallTimeoutDuration = SERVER_CALL_TIMEOUT_DURATION;
		mServerCallDelayDuration = 0;
	}

	public override void Authenticate<T>(AuthenticateRequest aRequest, Action<T> aCallback)
	{
		mIsAuthenticating = true;
		mIsAuthenticated = false;

		// The wrapper stores the token in the headers before the caller's callback runs.
		Request<T>(aRequest, aServerResponse => OnAuthenticate(aServerResponse, aCallback));
	}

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

	/// <summary>
	/// Overwrites an existing token or adds the header, so only one Authorization value is kept.
	/// </summary>
	private void UpdateAuthorizationToken(string aAuthorizationToken)
	{
		if(mRequestHeaders.ContainsKey(AUTHORIZATION_HEADER_NAME))
		{
			mRequestHeaders[AUTHORIZATION_HEADER_NAME] = aAuthorizationToken;
		}
		else
		{
			mRequestHeaders.Add(AUTHORIZATION_HEADER_NAME, aAuthorizationToken);
		}
	}

	public override void Request(PendingServerRequest aRequest)
	{
		Request<AbstractResponse>(aRequest);
	}

	public override void Request<T>(PendingServerRequest aRequest)
	{
		// A request needing authentication only fires the failure event while unauthenticated; its
		// callback is never invoked.
		if(aRequest.AbstractRequest.IsAuthenticationRequired && ! mIsAuthenticated)
		{
			NotifyFailedServerRequest(aRequest, ERequestFailureCause.NotAuthenticated);

			return;
		}

		// Constructing the WWW starts the transfer.
		WWW request = CreateRequestWWW(aRequest.AbstractRequest);

		IEnumerator waitForRequestCoroutine = WaitForRequestCoroutine<T>(request, aRequest);

		BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(waitForRequestCoroutine);
	}

	public override void Request<T>(AbstractRequest aRequest, Action<T> aCallback = null)
	{
		PendingServerRequest<T> pendingRequest = new PendingServerRequest<T>(aRequest, aCallback);

		Request<T>(pendingRequest);
	}

	private WWW CreateRequestWWW(AbstractRequest aAbstractRequest)
	{
		string resourceURL = mServerURL + aAbstractRequest.GetResourceURL();

		string requestJSON = aAbstractRequest.Serialize();
		// An empty serialization sends no body, which makes WWW issue a GET; otherwise the bytes
		// in mEncoding are posted.
		byte[] postData = string.IsNullOrEmpty(requestJSON) ? null : mEncoding.GetBytes(requestJSON);

		return new WWW(resourceURL, postData, mRequestHeaders);
	}

	private IEnumerator WaitForRequestCoroutine<T>(WWW aWWW, PendingServerRequest aAbstractRequest) where T : AbstractResponse
	{
		LogRequest(aAbstractRequest.AbstractRequest);

		T response = null;

		while(true)
		{
			bool isTimeout = false;
			bool isContinue = false;

			// Update elapsed
			aAbstractRequest.ElapsedDuration += Time.deltaTime;

			// Check for call delay
			if(aAbstractRequest.ElapsedDuration <= mServerCallDelayDuration)
			{
				// Check for timeout
				if(aAbstractRequest.ElapsedDuration > mServerCallTimeoutDuration)
				{
					isTimeout = true;
				}
				else
				{
					isContinue = true;
				}
			}
			else
			{
				// Check for timeout
				if(aAbstractRequest.ElapsedDuration > mServerCallTimeoutDuration)
				{
					isTimeout = true;
				}
			}

			if(isTimeout)
			{
				response = Activator.CreateInstance(aAbstractRequest.AbstractRequest.ResponseType) as T;
				response.FlagRequestAsFailed(ERequestFailureCause.RequestTimedOut);
				// A timeout only calls the callback; listeners are not notified and the
				// authentication flag is unchanged.
				aAbstractRequest.InvokeCallback(response);
				yield break;
			}

			if(isContinue)
			{
				yield return null;
				continue;
			}

			if(aWWW.isDone)
			{
				break;
			}

			yield return null;
		}

		// Fire-and-forget requests have no callback, so there is nothing left to do
		if(! aAbstractRequest.IsCallback)
		{
			// Such requests also skip the 401 and 403 checks, so they never reset
			// mIsAuthenticated.
			yield break;
		}

		// Status headers are checked before the error text, so a 401 or 403 header wins even when
		// WWW also reports an error.
		bool isUnauthorizedHeader = CheckForUnauthorizedHeader(aWWW);
		if(isUnauthorizedHeader)
		{
			ERequestFailureCause requestFailureCause = ERequestFailureCause.Unauthorized;
			LogResponseError(aAbstractRequest.AbstractRequest, requestFailureCause, aWWW);

			mIsAuthenticated = false;
			NotifyFailedServerRequest(aAbstractRequest, requestFailureCause);

			response = Activator.CreateInstance(aAbstractRequest.AbstractRequest.ResponseType) as T;
			response.FlagRequestAsFailed(requestFailureCause);
			aAbstractRequest.InvokeCallback(response);
			yield break;
		}

		bool isDuplicateHeader = CheckForDuplicateHeader(aWWW);
		if(isDuplicateHeader)
		{
			ERequestFailureCause errorCause = ERequestFailureCause.DuplicateConnection;
			LogResponseError(aAbstractRequest.AbstractRequest, errorCause, aWWW);

			mIsAuthenticated = false;
			NotifyFailedServerRequest(aAbstractRequest, errorCause);

			response = Activator.CreateInstance(aAbstractRequest.AbstractRequest.ResponseType) as T;
			response.FlagRequestAsFailed(errorCause);
			aAbstractRequest.InvokeCallback(response);
			yield break;
		}

		if(string.IsNullOrEmpty(aWWW.error))
		{
			// An empty body becomes "{}" so the parser always receives JSON text.
			string typedResponse = string.IsNullOrEmpty(aWWW.text) ? EMPTY_JSON_STRING : aWWW.text;
			try
			{
				if (typeof(T) == typeof(AbstractResponse))
				{
					response = JSON.FromJson(typedResponse, aAbstractRequest.AbstractRequest.ResponseType) as T;
				}
				else
				{
					response = JSON.FromJson<T>(typedResponse);
				}
			}
			catch
			{
				// Any exception from parsing turns into a ResponseParsingFailed response.
				response = Activator.CreateInstance(aAbstractRequest.AbstractRequest.ResponseType) as T;
				response.FlagRequestAsFailed(ERequestFailureCause.ResponseParsingFailed);

				LogResponseError(aAbstractRequest.AbstractRequest, ERequestFailureCause.ResponseParsingFailed, aWWW);
			}
			finally
			{
				// Parse failures were already logged in the catch, so only other outcomes are
				// logged as responses here.
				if (response.FailureCause != ERequestFailureCause.ResponseParsingFailed)
				{
					LogResponse(response, aWWW);
				}
			}
		}
		else
		{
			ERequestFailureCause requestFailureCause = GetRequestFailureCause(aWWW);

			LogResponseError(aAbstractRequest.AbstractRequest, requestFailureCause, aWWW);

			// Unlike the header-detected case, a 401 found through the error text ends without
			// invoking the callback.
			if(requestFailureCause == ERequestFailureCause.Unauthorized)
			{
				mIsAuthenticated = false;
				NotifyFailedServerRequest(aAbstractRequest, requestFailureCause);
				yield break;
			}
			else if (requestFailureCause == ERequestFailureCause.DuplicateConnection)
			{
				mIsAuthenticated = false;
				NotifyFailedServerRequest(aAbstractRequest, ERequestFailureCause.DuplicateConnection);

				response = Activator.CreateInstance(aAbstractRequest.AbstractRequest.ResponseType) as T;
				response.FlagRequestAsFailed(requestFailureCause);
			}
			else
			{
				response = Activator.CreateInstance(aAbstractRequest.AbstractRequest.ResponseType) as T;
				response.FlagRequestAsFailed(requestFailureCause);
			}
		}

		// Reached by the parsed response, a DuplicateConnection failure or any other mapped
		// failure.
		aAbstractRequest.InvokeCallback(response);
	}

	private bool CheckForUnauthorizedHeader(WWW aWWW)
	{
		string headerString;

		// The STATUS header is checked first; when present, the NULL header is not looked at. It
		// is a substring test, so "HTTP/1.1 401 Unauthorized" matches.
		if(aWWW.responseHeaders.TryGetValue(STATUS_HEADER_NAME, out headerString))
		{
			return headerString.Contains("401");
		}

		if(aWWW.responseHeaders.TryGetValue(NULL_HEADER_NAME, out headerString))
		{
			return headerString.Contains("401");
		}
		
		return false;
	}

	private bool CheckForDuplicateHeader(WWW aWWW)
	{
		string headerString;

		// Same lookup as CheckForUnauthorizedHeader, but for 403.
		if(aWWW.responseHeaders.TryGetValue(STATUS_HEADER_NAME, out headerString))
		{
			return headerString.Contains("403");
		}

		if(aWWW.responseHeaders.TryGetValue(NULL_HEADER_NAME, out headerString))
		{
			return headerString.Contains("403");
		}
		
		return false;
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

	protected virtual void LogResponse(AbstractResponse aResponse, WWW aWWW)
	{
		if(mIsLoggingResponses)
		{
			// The raw body fills the first placeholder and the parsed response the second.
			string logString = String.Format(RESPONSE_LOG_STRING, aWWW.text, aResponse);
			LogResponse(logString, ELogLevel.Info);
		}
	}

	protected virtual void LogResponseError(AbstractRequest aRequest, ERequestFailureCause aRequestFailureCause, WWW aWWW)
	{
		if(mIsLoggingResponses)
		{
			string logString = String.Format(FAILURE_LOG_STRING, aRequestFailureCause, aWWW.error, aRequest);
			LogResponse(logString, ELogLevel.Error);
		}
	}

	private ERequestFailureCause GetRequestFailureCause(WWW aWWW)
	{
		// An Unknown mapping is reported with Debug.LogError regardless of the logging switches.
		ERequestFailureCause requestFailureCause = WWWUtil.GetRequestFailureCause(aWWW);
		if(requestFailureCause == ERequestFailureCause.Unknown)
		{
			Debug.LogError("##### ServerComManager::GetRequestFailureCause >> Unknown failure cause '" + aWWW.error + "', please fix.");
		}

		return requestFailureCause;
	}
	#endregion
}
