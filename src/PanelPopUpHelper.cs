using UnityEngine;

// Shows and hides the dialogs of its popUpId (a waiting sign, a tutorial pop-up) through the panel managers.
public class PanelPopUpHelper : MonoBehaviour
{
	public string popUpId;

	public void showDialog ()
	{
		PanelManager.showAllDialogs (popUpId);
	}

	public void hideDialog ()
	{
		PanelManager.closeAllDialogs (popUpId);
	}
}
