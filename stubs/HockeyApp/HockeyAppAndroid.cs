// Stands in for the HockeyApp Android SDK's HockeyAppAndroid component (crash reports): it keeps its settings and
// logs its start; nothing is sent.

public class HockeyAppAndroid : UnityEngine.MonoBehaviour
{
	public string appID;
	public string serverURL;
	public string packageID;
	public string secret;
	public bool exceptionLogging;
	public bool updateAlert;
	public bool autoUploadCrashes;

	public void Initialize()
	{
		UnityEngine.Debug.Log("HockeyApp :: crash reports for " + packageID + " (app " + appID + ")");
	}
}
