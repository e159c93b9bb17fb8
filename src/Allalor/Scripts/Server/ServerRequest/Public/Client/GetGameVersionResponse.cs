/*
 * Version bounds and per-platform app URLs, read from JSON keys by FullSerializer.
 */
using FullSerializer;

public class GetGameVersionResponse : AbstractResponse
{
	[fsProperty("minimumVersion")]
	public string MinimumVersion;
	
	[fsProperty("currentVersion")]
	public string CurrentVersion;
	
	[fsProperty("maximumVersion")]
	public string MaximumVersion;
	
	[fsProperty("androidAppUrl")]
	public string AndroidAppUrl;
	
	[fsProperty("iOSAppUrl")]
	public string iOSAppUrl;
}
