using UnityEngine;
using UnityEngine.UI;

// One stat line of an item: its text, and its value when that is shown apart.
public class ItemStatHelper : MonoBehaviour
{
	public Text textStat;
	public Text textValue;

	public void init (string text, float value, bool showValue)
	{
		textStat.text = text;
		textValue.text = value.ToString ();
		textValue.gameObject.SetActive (showValue);
	}
}
