/*
 * Rebuilds the list with one UIReward cell per item, after clearing the previous cells.
 */
using UnityEngine;
using Saga.Database.StaticTables;

public class UIRewardList : UISpawner
{
	
	public void init (InventoryItemInfoList list)
	{
		this.clear ();
		foreach (InventoryItemInfo information in list) {
			UIReward reward = this.spawn<UIReward> (true);
			reward.init (information);
		}
	}
	
}
