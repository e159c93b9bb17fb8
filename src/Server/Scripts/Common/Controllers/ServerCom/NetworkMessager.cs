using System;
using BelmeZa;

/// <summary>
/// Tells whether the game server can be reached, from the outcome of the last request.
/// </summary>
public class NetworkMessager : MonoSingleton<NetworkMessager>
{
	private bool mIsConnected = true;

	public event Action NetworkLost;

	public bool IsConnected
	{
		get { return mIsConnected; }
	}

	public void OnResponse(AbstractResponse aResponse)
	{
		bool wasConnected = mIsConnected;
		// A null response counts as connected. Only a missing server, a lost connection or a
		// timeout mark the link as down. Other failures, such as 401 or 500, still mean the server
		// answered.
		mIsConnected = aResponse == null
			|| (aResponse.FailureCause != ERequestFailureCause.ServerNotFound
			&& aResponse.FailureCause != ERequestFailureCause.ConnectionLost
			&& aResponse.FailureCause != ERequestFailureCause.RequestTimedOut);

		// Raised only on the change from connected to lost, not on every failed request.
		if (wasConnected && !mIsConnected && NetworkLost != null)
		{
			NetworkLost();
		}
	}
}
