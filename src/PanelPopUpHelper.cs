using UnityEngine;

// Shows and hides the dialogs of its popUpId (a waiting sign, a tutorial pop-up) through the panel managers; in a
// battle, the battle's handler tells of it.
public class PanelPopUpHelper : MonoBehaviour
{
	public string popUpId;

	public void showDialog ()
	{
		PanelManager.showAllDialogs (popUpId);
		if (BattleHandler.Instance) {
			BattleHandler.Instance.callPanelShown (this);
		}
	}

	public void hideDialog ()
	{
		PanelManager.closeAllDialogs (popUpId);
		if (BattleHandler.Instance) {
			BattleHandler.Instance.callPanelHidden (this);
		}
	}
}
