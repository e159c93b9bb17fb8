using System.Net;
using UnityEngine;

/// <summary>
/// Maps a failed request to a failure cause, either from the WWW error text or from an HTTP status
/// code.
/// </summary>
public static class WWWUtil
{
	/// <summary>
	/// The cause of a failed WWW request, read from its error ("404 Not Found", "Couldn't connect to host", ...).
	/// </summary>
	public static ERequestFailureCause GetRequestFailureCause(WWW aWWW)
	{
		string error = aWWW.error;
		if (string.IsNullOrEmpty(error)) return ERequestFailureCause.None;
		// Substrings are tested in this order, and the first match wins. 403 maps to
		// DuplicateConnection, and 400 maps to PreconditionFailed, the same as 412.
		if (error.Contains("401")) return ERequestFailureCause.Unauthorized;
		if (error.Contains("403")) return ERequestFailureCause.DuplicateConnection;
		if (error.Contains("404")) return ERequestFailureCause.ResourceNotFound;
		if (error.Contains("412") || error.Contains("400")) return ERequestFailureCause.PreconditionFailed;
		if (error.Contains("500") || error.Contains("502") || error.Contains("503")) return ERequestFailureCause.ServerError;
		// Text checks come after the code checks: "Couldn't connect to host" gives ServerNotFound.
		// Wording that matches nothing gives Unknown.
		if (error.Contains("resolve") || error.Contains("connect")) return ERequestFailureCause.ServerNotFound;
		if (error.Contains("timed out")) return ERequestFailureCause.RequestTimedOut;
		return ERequestFailureCause.Unknown;
	}

	/// <summary>
	/// The cause of a failed HTTP request, read from its status code.
	/// </summary>
	public static ERequestFailureCause GetRequestFailureCause(HttpStatusCode aStatusCode)
	{
		int code = (int)aStatusCode;
		// Any 2xx code is success. 3xx codes and 4xx codes not listed below fall through to
		// Unknown.
		if (code >= 200 && code < 300) return ERequestFailureCause.None;
		if (code == 401) return ERequestFailureCause.Unauthorized;
		if (code == 403) return ERequestFailureCause.DuplicateConnection;
		if (code == 404) return ERequestFailureCause.ResourceNotFound;
		if (code == 400 || code == 412) return ERequestFailureCause.PreconditionFailed;
		// Every code from 500 up is ServerError, while the WWW overload only recognises 500, 502
		// and 503.
		if (code >= 500) return ERequestFailureCause.ServerError;
		return ERequestFailureCause.Unknown;
	}
}
