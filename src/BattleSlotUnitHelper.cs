using UnityEngine;
using UnityEngine.UI;

// A unit's place in the battle UI: the speech baloon over it, which hides itself when its time is up (in real time:
// a dialog may stop the game's time while it shows).
public class BattleSlotUnitHelper : MonoBehaviour
{
	public GameObject baloon;
	public Text baloonText;
	float baloonTime;

	public void showBaloon (string message, float time)
	{
		baloonText.text = message;
		baloonTime = time;
		baloon.SetActive (true);
	}

	public void hideBaloon ()
	{
		baloon.SetActive (false);
	}

	void Update ()
	{
		baloonTime -= Time.unscaledDeltaTime;
		if (baloonTime <= 0 && baloon.activeSelf) {
			hideBaloon ();
		}
	}
}
