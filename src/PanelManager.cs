/*
 * Finds dialogs by popUpId anywhere in the hierarchy below a manager and opens or closes them.
 * Each manager joins a static list on Awake and leaves it on OnDestroy, and the first one to wake
 * becomes main. The static calls search every registered manager in that list's order.
 */
using System.Collections.Generic;
using UnityEngine;

// Opens and closes the dialogs under it by popUpId; the static calls reach the dialogs of every manager.
public class PanelManager : MonoBehaviour
{
	public static PanelManager main;
	static List<PanelManager> managers = new List<PanelManager> ();

	void Awake ()
	{
		managers.Add (this);
		if (!main) {
			main = this;
		}
	}

	void OnDestroy ()
	{
		managers.Remove (this);
		if (main == this) {
			main = null;
		}
	}

	/// <summary>
	/// Opens every matching dialog under this manager and returns the last one, or null if none
	/// match.
	/// </summary>
	public PanelDialog showDialog (string popUpId)
	{
		PanelDialog shown = null;
		foreach (PanelDialog dialog in dialogs (popUpId)) {
			dialog.show ();
			shown = dialog;
		}
		return shown;
	}

	// the dialogs with that id under this manager, closed ones too
	List<PanelDialog> dialogs (string popUpId)
	{
		List<PanelDialog> found = new List<PanelDialog> ();
		Collect (transform, popUpId, found);
		return found;
	}

	/// <summary>
	/// Searches depth-first from the children, so the manager's own object is never checked but
	/// nested dialogs are.
	/// </summary>
	static void Collect (Transform parent, string popUpId, List<PanelDialog> found)
	{
		foreach (Transform child in parent) {
			PanelDialog dialog = child.GetComponent<PanelDialog> ();
			if (dialog && dialog.popUpId == popUpId) {
				found.Add (dialog);
			}
			Collect (child, popUpId, found);
		}
	}

	static List<PanelDialog> allDialogs (string popUpId)
	{
		List<PanelDialog> found = new List<PanelDialog> ();
		foreach (PanelManager manager in managers) {
			if (manager) {
				found.AddRange (manager.dialogs (popUpId));
			}
		}
		return found;
	}

	public static PanelDialog findAllDialogs (string popUpId)
	{
		List<PanelDialog> found = allDialogs (popUpId);
		// Returns the first match in manager order, open or closed, without showing it.
		return found.Count > 0 ? found [0] : null;
	}

	public static PanelDialog showAllDialogs (string popUpId)
	{
		PanelDialog shown = null;
		foreach (PanelDialog dialog in allDialogs (popUpId)) {
			dialog.show ();
			shown = dialog;
		}
		return shown;
	}

	public static void closeAllDialogs (string popUpId)
	{
		foreach (PanelDialog dialog in allDialogs (popUpId)) {
			dialog.hide ();
		}
	}
}
