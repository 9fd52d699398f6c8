using System.Collections.Generic;
using UnityEngine;

// A pop-up found by its id: Show activates its content (its children), Hide deactivates it and raises OnDidHide.
// Its own object stays active, so that the scripts beside it keep running.
public class AEPopup : MonoBehaviour
{
	static Dictionary<string, AEPopup> popups = new Dictionary<string, AEPopup> ();

	public string id;
	public event System.Action OnDidHide;

	void Awake ()
	{
		popups [id] = this;
	}

	public static AEPopup GetPopUpByID (string id)
	{
		AEPopup popup;
		popups.TryGetValue (id, out popup);
		return popup;
	}

	public void Show ()
	{
		foreach (Transform child in transform) {
			child.gameObject.SetActive (true);
		}
	}

	public void Hide ()
	{
		foreach (Transform child in transform) {
			child.gameObject.SetActive (false);
		}
		if (OnDidHide != null) {
			OnDidHide ();
		}
	}
}
