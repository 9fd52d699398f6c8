/*
 * Victory dialog that shows the current battle's gained items on open, if a battle is running, and
 * on close starts loading the Map scene asynchronously before the base close handling runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Database;
using Saga.Common;
using Saga.Database.Tables;
using Saga.Rpc.Calls;
using Saga.Database.StaticTables;
using Auth;

public class PanelVictory : PanelDialog
{
	public UIRewardList rewardList;

	public void OnOk ()
	{
		hideDialog ();
	}
	
	public override void OnOpenned ()
	{
		base.OnOpenned ();
		if (BattleController.Instance && BattleController.Instance.battle != null) {
			rewardList.init (BattleController.Instance.battle.ItemsGained);
		}
		
	}
	
	public override void OnClosed ()
	{
		SceneManager.sharedManager.changeSceneAsync("Map", null);
		base.OnClosed ();
	}
}
