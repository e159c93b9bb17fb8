using System;
using System.Collections.Generic;
using System.Text;
using allalor.common.json;

/// <summary>
/// A client-server request: the resource it targets, the type of its response and
/// whether the game server must have authenticated the user first. Its public
/// fields are its JSON content.
/// </summary>
public abstract class AbstractRequest
{
	/// <summary>
	/// {0} is the resource and {1} the version: ToVersionedURL("/time", 2) gives "/v2/time".
	/// </summary>
	private const string VERSIONED_URL_FORMAT = "/v{1}{0}";

	protected string mResourceURL;
	/// <summary>
	/// Requests that declare no response type get NullResponse.
	/// </summary>
	protected Type mResponseType = typeof(NullResponse);
	/// <summary>
	/// Authentication is required unless a subclass clears this flag.
	/// </summary>
	protected bool mIsAuthenticationRequired = true;

	public bool IsAuthenticationRequired
	{
		get { return mIsAuthenticationRequired; }
	}

	public Type ResponseType
	{
		get { return mResponseType; }
	}

	public virtual string Serialize()
	{
		return JSON.ToJson(this);
	}

	public virtual string GetResourceURL()
	{
		return mResourceURL;
	}

	protected string ToVersionedURL(string aResourceURL, int aVersion)
	{
		return string.Format(VERSIONED_URL_FORMAT, aResourceURL, aVersion);
	}

	public override string ToString()
	{
		return GetType().Name + " " + JSON.ToJson(this);
	}
}

/// <summary>
/// A request sent with GET: its fields travel in the query string.
/// </summary>
public abstract class AbstractGetRequest : AbstractRequest
{
	public override string Serialize()
	{
		// GET sends no body; its fields travel in the URL instead.
		return null;
	}

	public override string GetResourceURL()
	{
		StringBuilder query = new StringBuilder();
		// The request is turned into JSON and read back as a dictionary, so the query keys are the
		// JSON field names, not the C# names.
		foreach (KeyValuePair<string, object> field in (Dictionary<string, object>)MiniJSON.Json.Deserialize(JSON.ToJson(this)))
		{
			// Null fields are left out of the query rather than sent empty.
			if (field.Value == null) continue;
			// The first field gets "?" and the rest "&". Invariant culture keeps 1.5 from becoming
			// "1,5", and keys and values are percent-escaped.
			query.Append(query.Length == 0 ? "?" : "&").Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(Convert.ToString(field.Value, System.Globalization.CultureInfo.InvariantCulture)));
		}
		return mResourceURL + query;
	}
}

/// <summary>
/// A request sent with POST: its fields are the JSON body.
/// </summary>
public abstract class AbstractPostRequest : AbstractRequest
{
}
