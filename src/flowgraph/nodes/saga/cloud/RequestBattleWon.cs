/*
 * Reports a won battle to the server and fires OnFinished once the reply arrives. start builds the
 * report and queues quest completion when completeQuest is set, an inventory refresh when gear was
 * won, and the battle result. It sends these as one UnifiedRequest batch, and the reply handler
 * stores the server result on the battle. createNotifyData also writes each player slot's alive
 * flag, stats, actions and slot back into its entity.
 */
using Saga.Common;
using Saga.Database.Entities;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Policy;

namespace flowgraph.nodes.saga.cloud{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnFinished", AnchorType.Sync)]
	[FlowgraphOutput("OnFailed", AnchorType.Sync)]
	[System.Serializable]
	public class RequestBattleWon: Node{
		public bool completeQuest = false;
		
		public RequestBattleWon() {
		}
		
		public void Sync(){
			start();
		}

		public override void start ()
		{
			base.start ();

			NotifyBattleData notifyValues = createNotifyData();

			AE.UnifiedRequest req = AE.UnifiedRequest.Instance;
			// Quest completion is queued only when the flag is set and a battle is present.
			if (completeQuest && BattleController.Instance && BattleController.Instance.battle!=null) {
				req.AppendRequest(AE.RequestMode.BossMove);
				req.AppendRequest(AE.RequestMode.CompleteQuest);
				req.AppendInputField(AE.InputParam.QuestId, BattleController.Instance.battle.MainQuestId);
			}

			// A single gear reward is enough to also request the inventory.
			if (BattleController.Instance.battle.ItemsGained.Find(obj => obj.itemType == RewardItemType.Gear) != null){
				AE.PlayerData.AppendRequestInventory();
			}

			req.AppendRequest(AE.RequestMode.ProcessBattleResult);		
			req.AppendInputField(AE.InputParam.NotifyBattleData, notifyValues);
			req.Send(delegate (AE.DBOutput outputData) {
				// A reply that arrives after the node has ended is ignored.
				if (isRunning){
					end();
					

						if (BattleController.Instance && BattleController.Instance.battle!=null) {
							BattleController.Instance.battle.LastNotifyBattleResult = outputData.NotifyBattle;
						}
					SyncVia ("OnFinished"); 
				}
			});
		}
		
		NotifyBattleData createNotifyData()
		{
			NotifyBattleUnitDataList playerUnits = new NotifyBattleUnitDataList();
			
            BattleSlots playerUnitSlots = BattleController.Instance.AllSlots.WithRelation(Relation.Player);

			foreach (BattleSlotBase slot in playerUnitSlots) {
				
				PersistentStatList statsPersistent = new PersistentStatList();
				
				statsPersistent.setStatValue(SkillStats.HP, slot.statsRel.HP);
				
				PersistentActionList actionsPersistent = new PersistentActionList();

				foreach (Effect effect in slot.effects) {
					if (effect.action.Type == SkillTypes.Transformation || effect.action.Type == SkillTypes.HiddenEffect) {
						// Unlike the loss report, actions are kept by reference and only when they
						// already are PersistentAction instances.
						PersistentAction action = effect.action as PersistentAction;
						if (action != null)
							actionsPersistent.Add(action);
					}
				}

				// The entity takes the new stat list, which holds only HP, and the filtered action
				// list.
				slot.Entity.IsAlive = slot.Alive;
				slot.Entity.Stats = statsPersistent;
				slot.Entity.Actions = actionsPersistent;
				
				slot.Entity.Slot = slot.Slot;
				 
				// Only survivors get experience: with battle experience 120, a live unit reports
				// 120 and a dead one 0.
				playerUnits.Add (new NotifyBattleUnitData(slot.Entity.UnitID, slot.Slot, statsPersistent, actionsPersistent, 
				                                            slot.kills, 
				                                            slot.Alive ? BattleController.Instance.battle.Experience : 0f, slot.Alive));
			}
			
			NotifyBattleData notifyBattle = new NotifyBattleData(PlayerInfo.sharedInstance.playerId,
			                                                     BattleController.Instance.battle.MainQuestId,
			                                                     BattleController.Instance.battle.SubQuestId,
			                                                     BattleController.Instance.battle.Floor,
			                                                     0,
			                                                     BattleController.Instance.battle.GemsBought + BattleController.Instance.battle.GemsGained,
			                                                     BattleController.Instance.battle.Experience,
			                                                     playerUnits);
			
			
			InventoryItemInfoList items = new InventoryItemInfoList();
			
			// Card rewards are left out of the reported items.
			items.AddRange(BattleController.Instance.battle.ItemsGained.FindAll(obj=>!(obj.itemType == RewardItemType.Card)));	
			
			notifyBattle.ItemsGained = new Saga.Database.Entities.ItemRefList();
			
			notifyBattle.ItemsGained = createItemRefListWithInventoryItemList(items);
			notifyBattle.ItemsUsed = BattleController.Instance.battle.ItemsUsed;
			
			return notifyBattle;
		}

		/// <summary>
		/// Converts inventory items to item refs and skips null entries with an error log. A list
		/// of a, null, b yields two refs, and an empty list yields an empty one.
		/// </summary>
		public static ItemRefList createItemRefListWithInventoryItemList(InventoryItemInfoList list){

			ItemRefList safeList = new ItemRefList();

			for(int i = 0; i < list.Count; ++i){
				InventoryItemInfo info = list[i];
				
				if (info != null){
					safeList.Add(info.ToItemRef());
				} else {
					Debug.LogError ("NULL InventoryItemInfo found on notify battle data creation!");
				}
			}

			return safeList;
		}

	}
}
