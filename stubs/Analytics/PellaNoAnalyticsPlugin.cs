// Stand-in for the PellaNo analytics plugin (the scene component VELNOROHandler finds by name): no network; events are recorded in memory and logged.
using System.Collections.Generic;
using UnityEngine;

public class PellaNoAnalyticsPlugin : MonoBehaviour
{
	// What was logged, one line per event: "name a b c {key=value, ...}".
	public readonly List<string> LoggedEvents = new List<string>();

	public void LogEvent(string aEventName, string aParameterA, string aParameterB, string aParameterC, Dictionary<string, object> aExtensionData)
	{
		List<string> pairs = new List<string>();
		if (aExtensionData != null) foreach (KeyValuePair<string, object> pair in aExtensionData) pairs.Add(pair.Key + "=" + pair.Value);
		string line = aEventName + " " + aParameterA + " " + aParameterB + " " + aParameterC + " {" + string.Join(", ", pairs) + "}";
		LoggedEvents.Add(line);
		Debug.Log("[PellaNo] " + line);
	}
}
