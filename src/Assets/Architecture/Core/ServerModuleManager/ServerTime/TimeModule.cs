/*
 * Keeps a local clock set from the server's time. FetchServerTime sends a GetServerTimeRequest. On
 * success, the milliseconds since the Unix epoch in the reply set the Clock, which then starts
 * ticking. OnServerTimeFetched reports Success or ServerTimeNotFetched. ServerTime,
 * IsPastServerDate and CreateTimeGate all read the Clock created in HandleModuleReady.
 */
using System;
using allalor.common.time;

public class TimeModule : AbstractModule<TimeModule> {
	public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	public event Action<ETimeErrorCode> OnServerTimeFetched;
	private Clock mServerTime;
	
	protected override void HandleModuleReady() {
		mServerTime = new Clock();
	}
	
	protected override void HandleTemplateFilesUpdated() {
	}
	
	protected override void HandleUserSignedOut() {
	}
	
	public DateTime ServerTime {
		get { return mServerTime.CurrentTime; }
	}
	
	public void FetchServerTime() {
		GetServerTimeRequest request = new GetServerTimeRequest();
		ServerComManager.Instance.Request<GetServerTimeResponse>(request, OnGetServerTimeResponse);
	}
	
	private void OnGetServerTimeResponse(GetServerTimeResponse aServerResponse) {
		// On failure the Clock keeps its earlier value and is not restarted.
		if (!aServerResponse.IsSuccess) {
			NotifyServerTimeFetched(ETimeErrorCode.ServerTimeNotFetched);
			return;
		}

		// Example: 1500 ms becomes the UTC epoch plus 1.5 seconds. The value is set before ticking
		// starts.
		mServerTime.CurrentTime = UNIX_EPOCH.AddMilliseconds(aServerResponse.MillisecondsSinceUnixEpoch);
		mServerTime.StartTicking();
		NotifyServerTimeFetched(ETimeErrorCode.Success);
	}
	
	private void NotifyServerTimeFetched(ETimeErrorCode aErrorCode) {
		if (OnServerTimeFetched != null) {
			OnServerTimeFetched(aErrorCode);
		}
	}
	
	public bool IsPastServerDate(DateTime aDateTime) {
		return ServerTime > aDateTime;
	}
	
	public TimeGate CreateTimeGate(int aSecondsInterval) {
		TimeGate timegate = new TimeGate(mServerTime, aSecondsInterval);
		return timegate;
	}
}
