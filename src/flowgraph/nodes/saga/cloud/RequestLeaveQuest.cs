/*
 * Flowgraph node that, on Sync, reports the battle's final player state and leaves the quest in
 * one combined server request. NotifyBattle is chained with LeaveQuestWon when the boss was
 * killed, or with LeaveQuestLost otherwise. The request carries the player id, the quest id and
 * the data built by createNotifyData. When the reply arrives while the node is still running, the
 * node ends, records the NotifyBattle result on the current battle if one exists, and fires
 * OnFinished.
 */
using UnityEngine;
using AE;
using System;

namespace flowgraph.nodes.saga.cloud
{
	[FlowgraphInput("Sync")]
	[FlowgraphOutput("OnFinished")]
	[FlowgraphOutput("OnFailed")]
	[Serializable]
	public class RequestLeaveQuest : Node
	{
		
		public RequestLeaveQuest() { }

		public void Sync()
		{
			start();
		}
		public override void start()
		{
			base.start();
			
			string playerId = BattleController.Instance.battle.PlayerId;
			string questId = BattleController.Instance.battle.MainQuestId;
			NotifyBattleData notifyBattleData = createNotifyData();

			UnifiedRequest request = UnifiedRequest.Instance
				.AppendRequest(RequestMode.NotifyBattle);
			// The choice between won and lost rests only on bossKilled, and a missing controller
			// or battle takes the lost branch.
			if (BattleController.Instance != null && BattleController.Instance.battle != null &&
				BattleController.Instance.battle.bossKilled)
			{
				request.AppendRequest(RequestMode.LeaveQuestWon);
			}
			else
			{
				request.AppendRequest(RequestMode.LeaveQuestLost);
			}
			request.AppendInputField(InputParam.playerId, playerId)
				.AppendInputField(InputParam.questId, questId)
				.AppendInputField(InputParam.notifyBattleObject, notifyBattleData)
				.Send(outputData =>
				{
					if (this.isRunning)
					{
						this.end();
						if (BattleController.Instance && BattleController.Instance.battle != null)
						{
							BattleController.Instance.battle.LastNotifyBattleResult = outputData.NotifyBattle;
						}
						this.SyncVia("OnFinished");
					}
				}
				);
		}

		NotifyBattleData createNotifyData()
		{
			NotifyBattleUnitDataList playerUnits = new NotifyBattleUnitDataList();

			BattleSlots playerUnitSlots = BattleController.Instance.AllSlots.WithRelation(Saga.Common.Relation.Player);
			foreach (BattleSlotBase slot in playerUnitSlots)
			{
				Saga.Database.Entities.PersistentStatList stats = new Saga.Database.Entities.PersistentStatList();
				stats.setStatValue(Saga.Common.SkillStats.HP, slot.statsRel.HP);

				Saga.Database.Entities.PersistentActionList actions = new Saga.Database.Entities.PersistentActionList();
				foreach (Effect effect in slot.effects)
				{
					// Unlike the battle-won request, InstantUse actions are kept as well, as long
					// as the action is a PersistentAction entity.
					if (effect.action.Type == Saga.Common.SkillTypes.PersistentAction || effect.action.Type == Saga.Common.SkillTypes.InstantUse)
					{
						Saga.Database.Entities.PersistentAction action = effect.action as Saga.Database.Entities.PersistentAction;

						if (action != null)
						{
							actions.Add(action);
						}
					}
				}

				// Dead units are reported with 0 experience, and living ones with the battle's
				// full Experience.
				playerUnits.Add(new NotifyBattleUnitData(slot.Entity.UnitID, slot.Slot, stats, actions, slot.kills, slot.Alive ? BattleController.Instance.battle.Experience : 0, slot.Alive));
			}
			
			// Gems reported are bought plus gained, e.g. 5 bought and 3 gained sends 8.
			NotifyBattleData data = new NotifyBattleData(PlayerInfo.sharedInstance.playerId, BattleController.Instance.battle.MainQuestId, BattleController.Instance.battle.SubQuestId, BattleController.Instance.battle.Floor, 0, BattleController.Instance.battle.GemsBought + BattleController.Instance.battle.GemsGained, BattleController.Instance.battle.Experience, playerUnits);
			data.ItemsGained = BattleController.Instance.battle.ItemsGained.ToItemRefList();
			data.ItemsUsed = BattleController.Instance.battle.ItemsUsed;
			return data;
		}
	}
}
