/*
 * Revive dialog. On open it shows the revive cost and the gems held, and labels the revive button
 * by whether the player has enough. With enough gems, pushing revive reports the spend and sends a
 * BattleRevive request, and the reply updates the held gems, reports OK and closes the dialog.
 * With too few gems it locks both buttons and opens the premium shop. When that popup hides, it
 * adds any bought gems and runs check again, which unlocks the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Rpc.Calls;

using AE;

public class UIPanelReviveParty : PanelDialog
{
	public Text textHave;
	public Text textRevive;
	public Text textDescription;
	
	public UnityEngine.UI.Button buttonRevive;
	public UnityEngine.UI.Button buttonClose;
	
	public bool demo;
	
	public override void OnOpenned ()
	{
		base.OnOpenned ();
		// The cost is put in place of the {0} marker by plain text replacement.
		textDescription.text = LocalLang.findTextWithStringId ("id_battle_popup_revive_cost").Replace ("{0}", BattleController.Instance.battle.PriceGemsResurrect.ToString ());
		check ();
	}
	
	void check ()
	{
		int haveGems = getActualGems ();
		int needGems = BattleController.Instance.battle.PriceGemsResurrect;
		textHave.text = BattleController.Instance.battle.GemsHad.ToString ();
		GameConsole.LogWarningFormat ("HAVE: {0} NEED: {1}", haveGems, needGems);
		buttonRevive.interactable = true;
		buttonClose.interactable = true;
		// Example: 40 gems held against a price of 50 keeps the button active but labels it for
		// buying gems; pushing it then opens the shop.
		if (haveGems < needGems) {
			textRevive.text = LocalLang.findTextWithStringId ("pop_no_gems_revive");
		} else {
			textRevive.text = LocalLang.findTextWithStringId ("id_battle_btn_revive");
		}
	}

	public int getActualGems ()
	{
		return BattleController.Instance.battle.GemsHad;
	}

	public void OnPushedRevive ()
	{
		int haveGems = getActualGems ();
		int needGems = BattleController.Instance.battle.PriceGemsResurrect;
		
		if (haveGems < needGems) {
			if(BuyPremiumPopUp.Instance != null)
			{
				buttonRevive.interactable = false;
				buttonClose.interactable = false;
				attachDelegate ();
				BuyPremiumPopUp.Instance.Show(BuyPremiumPopUp.Mode.SHOP);
				GameConsole.LogWarningFormat("Waiting for response from shop!");
			}
			else
			{
				Debug.LogError("BuyPremiumPopUp.Instance was NULL");
			}
		} else {
			BattleHandler.Instance.callCoinsSpent (needGems);
			UnifiedRequest.Instance.AppendInputField (InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString ());
			UnifiedRequest.Instance.AppendRequest (new RequestMode[] { RequestMode.BattleRevive });
			UnifiedRequest.Instance.Send (new voidOutput (OnPlayerGemsSpent));
		}
	}

	void OnPlayerGemsSpent (DBOutput data)
	{
		BattleController.Instance.battle.GemsHad = data.BattleRevive.gems;
		AE.PlayerData.StatusBarInfo.gems = (Saga.Security.SafeInt)data.BattleRevive.gems;
		callPanelOnResult (DialogResult.OK);
		hideDialog ();
	}

	void attachDelegate ()
	{
		// Detaching first stops a repeated push from adding the close handler twice.
		detachDelegate ();
		AEPopup popup = BuyPremiumPopUp.Instance.Popup;
		if (popup) {
			popup.OnDidHide += OnBuyWindowClosed;
		} else {
			Debug.LogErrorFormat ("Couldn't find popup '{0}'", "thx_purchase");
		}
	}

	void detachDelegate ()
	{
		AEPopup popup = BuyPremiumPopUp.Instance.Popup;
		if (popup) {
			popup.OnDidHide -= OnBuyWindowClosed;
		} else {
			Debug.LogErrorFormat ("Couldn't find popup '{0}'", "thx_purchase");
		}
	}
	
	void OnBuyWindowClosed ()
	{
		detachDelegate ();
		GameConsole.LogWarningFormat ("BOUGHT: {0} HAVE: {1}", BuyPremiumPopUp.Instance.LastBoughtGems, getActualGems ());
		if (BuyPremiumPopUp.Instance.LastBoughtGems > 0) {
			// Bought gems are added locally to the battle's count, so check sees them without
			// another request.
			BattleController.Instance.battle.GemsHad += BuyPremiumPopUp.Instance.LastBoughtGems;
		}
		check ();	
	}
}
