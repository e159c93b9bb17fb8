/*
 * A WWWRestChannel created in Init carries every request and authentication to the server that
 * SelectEnvironment picks. Init calls SelectEnvironment with the configured name, so a URL is set
 * before any request goes out. Each response reaches NetworkMessager, which updates the connection
 * state, before the caller's optional callback runs.
 */
using System;
using BelmeZa;

/// <summary>
/// The game's link to its server: sends every request through one channel, to the
/// server of the selected environment.
/// </summary>
public class ServerComManager : MonoSingleton<ServerComManager>
{
	public SelectableEnvironmentConfig m_SelectedEnvironment;

	private AbstractChannel mChannel;

	public event Action OnSelectedEnvironmentChanged;

	public event Action<AuthenticateResponse> OnAuthenticated;

	protected override void Init()
	{
		base.Init();

		mChannel = new WWWRestChannel();
		mChannel.EnableRequestsLog();
		mChannel.EnableResponsesLog();
		mChannel.OnAuthenticated += aResponse => { if (OnAuthenticated != null) OnAuthenticated(aResponse); };
		mChannel.OnServerRequestFailed += (aRequest, aCause) => Logger.Log(ELogCategory.Server, "Request " + aRequest.AbstractRequest.GetResourceURL() + " failed: " + aCause, ELogLevel.Warning);

		SelectEnvironment(m_SelectedEnvironment.selectedConfigName);
	}

	public void SelectEnvironment(string aConfigName)
	{
		m_SelectedEnvironment.selectedConfigName = aConfigName;
		EnvironmentConfigContent config = m_SelectedEnvironment.SelectedConfig;
		mChannel.SetServerURL(config.DNS, config.handshakePort);

		if (OnSelectedEnvironmentChanged != null)
		{
			OnSelectedEnvironmentChanged();
		}
	}

	public void Request<T>(AbstractRequest aRequest, Action<T> aCallback = null) where T : AbstractResponse
	{
		mChannel.Request<T>(aRequest, aResponse =>
		{
			// This runs before the callback, so a callback that reads
			// NetworkMessager.Instance.IsConnected sees the outcome of this very response, and a
			// null response counts as connected.
			NetworkMessager.Instance.OnResponse(aResponse);
			if (aCallback != null) aCallback(aResponse);
		});
	}

	public void Authenticate<T>(AuthenticateRequest aRequest, Action<T> aCallback) where T : AuthenticateResponse
	{
		mChannel.Authenticate<T>(aRequest, aResponse =>
		{
			NetworkMessager.Instance.OnResponse(aResponse);
			if (aCallback != null) aCallback(aResponse);
		});
	}
}
