// Stands in for GameAnalytics: design events are only logged.
using UnityEngine;

public static class GA
{
	public static void EventDesign (string eventName, float value = 0)
	{
		Debug.LogFormat ("GA design event: {0} {1}", eventName, value);
	}
}
