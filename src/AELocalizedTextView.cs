using System.Collections.Generic;
using UnityEngine;

// Shows the text of its string id on its TextMeshPro; RefreshAll shows them anew (after the language changed).
public class AELocalizedTextView : MonoBehaviour
{
	static List<AELocalizedTextView> views = new List<AELocalizedTextView> ();

	public string stringId;

	void Awake ()
	{
		views.Add (this);
		Refresh ();
	}

	void OnDestroy ()
	{
		views.Remove (this);
	}

	void Refresh ()
	{
		GetComponent<TMPro.TMP_Text> ().text = LocalLang.findTextWithStringId (stringId);
	}

	public static void RefreshAll ()
	{
		foreach (AELocalizedTextView view in views) {
			view.Refresh ();
		}
	}
}
