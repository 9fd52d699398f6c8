/*
 * Holds a scale target and a saved time scale; the static overrideEvents flag makes enable and
 * disable return early.
 */
using UnityEngine;

public class TimeScaller : MonoBehaviour
{
	public static bool overrideEvents = false;
	
	public float scaleTo = 0.1f;
	private float savedTimeScale = 1;
	
	void OnEnable ()
	{
		if (overrideEvents) {
			return;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnDisable ()
	{
		if (overrideEvents) {
			return;
		}
	}
}
