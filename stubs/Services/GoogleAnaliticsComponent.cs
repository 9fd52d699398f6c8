// Stands in for the Google Analytics component: screens and events are only logged.
using UnityEngine;

public class GoogleAnaliticsComponent : MonoBehaviour
{
	public static GoogleAnaliticsComponent Instance;

	void Awake ()
	{
		Instance = this;
	}

	public void LogScreen (string screen)
	{
		Debug.LogFormat ("GoogleAnalytics screen: {0}", screen);
	}

	public void LogEvent (string category, string action, string label, long value)
	{
		Debug.LogFormat ("GoogleAnalytics event: {0} {1} {2} {3}", category, action, label, value);
	}
}
