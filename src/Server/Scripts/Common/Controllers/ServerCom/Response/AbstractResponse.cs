using FullSerializer;

/// <summary>
/// A client-server response: the game server's status code, or the cause of the
/// failure when the request itself failed.
/// </summary>
public class AbstractResponse
{
	[fsProperty("statusCode")]
	public EResponseStatusCode StatusCode;

	/// <summary>
	/// Not serialized: this is set only on the client through FlagRequestAsFailed and is never read
	/// from the server.
	/// </summary>
	[System.NonSerialized]
	private ERequestFailureCause mFailureCause = ERequestFailureCause.None;

	public AbstractResponse()
	{
	}

	public ERequestFailureCause FailureCause
	{
		get { return mFailureCause; }
	}

	/// <summary>
	/// IsSuccessCode needs both a request with no flagged failure and a Success status. IsSuccess
	/// only needs no flagged failure.
	/// </summary>
	public bool IsSuccessCode
	{
		get { return mFailureCause == ERequestFailureCause.None && StatusCode == EResponseStatusCode.Success; }
	}

	public bool IsSuccess
	{
		get { return mFailureCause == ERequestFailureCause.None; }
	}

	public void FlagRequestAsFailed(ERequestFailureCause aFailureCause)
	{
		mFailureCause = aFailureCause;
	}

	public override string ToString()
	{
		return GetType().Name + " (" + StatusCode + ", " + mFailureCause + ")";
	}
}

/// <summary>
/// Data the game server sends inside its responses.
/// </summary>
public abstract class AbstractServerData
{
}
