/// <summary>
/// Server time reply; the JSON "time" field fills MillisecondsSinceUnixEpoch.
/// </summary>
public class GetServerTimeResponse : AbstractResponse {
	[FullSerializer.fsProperty("time")]
	public long MillisecondsSinceUnixEpoch;
}
