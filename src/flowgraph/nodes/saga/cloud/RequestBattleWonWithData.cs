/*
 * Flowgraph node that, on Sync, pauses the music and sends the battle's player state to the server
 * as a NotifyBattle request. createNotifyData gathers each player slot's HP, persistent-action
 * effects, kills and alive flag. It adds the battle's quest, floor, gems, experience and items.
 * When the reply arrives and the node is still running, the node ends and stores the result on the
 * current battle if one exists. It then publishes the result on the Result output and fires
 * OnFinished.
 */
using UnityEngine;
using System;
using AE;
using Saga.Database.Entities;

namespace flowgraph.nodes.saga.cloud
{
	[FlowgraphInput("Sync")]
	[FlowgraphOutput("OnFinished")]
	[FlowgraphOutput("OnFailed")]
	[FlowgraphOutput("Result")]
	[Serializable]
	public class RequestBattleWonWithData : Node
	{
		public RequestBattleWonWithData() { }

		public void Sync()
		{
			start();
		}
		public override void start()
		{
			base.start();
			
			//stop the music
			SoundManager.sharedManager.music.pause();

			NotifyBattleData notifyBattleData = createNotifyData();

			UnifiedRequest.Instance
				.AppendRequest(RequestMode.NotifyBattle)
				.AppendInputField(InputParam.notifyBattleObject,notifyBattleData)
				.Send(
				outputData =>
				{
					// A reply that arrives after the node has stopped is dropped, so it sets no
					// output and does not fire OnFinished.
					if (this.isRunning)
					{
						this.end();
						if(BattleController.Instance && BattleController.Instance.battle != null)
						{
							BattleController.Instance.battle.LastNotifyBattleResult = outputData.NotifyBattle;
						}
						this.setValue("Result", outputData.NotifyBattle);
						this.SyncVia("OnFinished");
					}
				});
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
					// Only effects typed PersistentAction whose action is a PersistentAction
					// entity are reported.
					if (effect.effectType == ActionType.PersistentAction)
					{
						Saga.Database.Entities.PersistentAction action = effect.action as Saga.Database.Entities.PersistentAction;

						if (action != null)
						{
							actions.Add(action);
						}
					}
				}

				// Every unit is credited with the battle's full Experience, whether or not it is
				// alive.
				playerUnits.Add(new NotifyBattleUnitData(slot.Entity.UnitID, slot.Slot, stats, actions, slot.kills, BattleController.Instance.battle.Experience, slot.Alive));
			}

			NotifyBattleData data = new NotifyBattleData(PlayerInfo.sharedInstance.playerId, BattleController.Instance.battle.MainQuestId, BattleController.Instance.battle.SubQuestId, BattleController.Instance.battle.Floor, 0, BattleController.Instance.battle.GemsGained, BattleController.Instance.battle.Experience, playerUnits);
			data.ItemsGained = BattleController.Instance.battle.ItemsGained.ToItemRefList();
			data.ItemsUsed = BattleController.Instance.battle.ItemsUsed;

            return data;
		}
	}
}
