/*
 * Revives every player-side slot and fires OnFinished one second later. start resets and
 * re-initializes each slot, then applies perks, equipment and global effects in a second pass.
 * update counts the delay down.
 */
using AE;
using Saga.Common;
using Saga.Database.Entities;
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnFinished", AnchorType.Sync)]
	[FlowgraphOutput("OnFailed", AnchorType.Sync)]
	[System.Serializable]
	public class RequestBattleRevive: Node{
		private float remainingDelay = 1.0f;
		
		public RequestBattleRevive() {
		}
		
		public void Sync(){
			start();
		}

		public override void start ()
		{
			remainingDelay = 1.0f;
			BattleSlots playerUnitSlots = BattleController.Instance.AllSlots.WithRelation(Relation.Player);
			
			foreach (BattleSlotBase slot in playerUnitSlots){
				//revive code
				slot.Entity.IsAlive = true;
				slot.statsRel = BattleStats.zero;
				slot.Entity.Stats.removeStat(SkillStats.HP);
				slot.effects.Clear();
				slot.Alive = true;
				slot.setActualCooldown(0);
				slot.resetLocalEffects();
				slot.Initialize(slot.Entity, BalanceAsset.Instance);
				
				slot.setAlive();
				BattleController.Instance.SpawnTrail(slot, "item-resurrect");	
			}
			
			// This is a second loop because these calls take the whole player slot list and must
			// run after every slot is initialized.
			foreach (BattleSlotBase slot in playerUnitSlots){
				slot.inintializePerksAndEquippment(playerUnitSlots);
				slot.applyGlobalEffects(playerUnitSlots, BattleController.Instance.battle.PersistentPlayerActions);
			}

			base.start ();
		}
		
		public override void update (float dt)
		{
			base.update (dt);
			if (isRunning){
				// At 60 updates a second, dt is near 0.0167, so the wait ends after roughly 60
				// updates.
				remainingDelay -= dt;
				if (remainingDelay <= 0){
					end();
					SyncVia("OnFinished"); 
				}
			}
		}
		
	}
}
