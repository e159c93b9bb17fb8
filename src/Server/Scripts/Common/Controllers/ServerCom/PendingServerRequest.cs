using System;

/// <summary>
/// A request on its way to the game server, with the time it has waited and the
/// callback that receives its response.
/// </summary>
public class PendingServerRequest
{
	protected AbstractRequest mAbstractRequest;

	public PendingServerRequest(AbstractRequest aAbstractRequest)
	{
		mAbstractRequest = aAbstractRequest;
	}

	public AbstractRequest AbstractRequest
	{
		get { return mAbstractRequest; }
	}

	public bool IsPostRequest
	{
		get { return mAbstractRequest is AbstractPostRequest; }
	}

	/// <summary>
	/// False here because the base class holds no callback, so its InvokeCallback does nothing.
	/// </summary>
	public virtual bool IsCallback
	{
		get { return false; }
	}

	/// <summary>
	/// Nothing in this class advances this value; the sender updates it.
	/// </summary>
	public float ElapsedDuration { get; set; }

	public virtual void InvokeCallback(AbstractResponse aResponse)
	{
	}
}

public class PendingServerRequest<T> : PendingServerRequest where T : AbstractResponse
{
	private Action<T> mCallback;

	public PendingServerRequest(AbstractRequest aAbstractRequest, Action<T> aCallback) : base(aAbstractRequest)
	{
		mCallback = aCallback;
	}

	public override bool IsCallback
	{
		get { return mCallback != null; }
	}

	public override void InvokeCallback(AbstractResponse aResponse)
	{
		if (mCallback != null)
		{
			// The as-cast gives null when the response is not a T, so the callback receives null
			// instead of an exception.
			mCallback(aResponse as T);
		}
	}
}
