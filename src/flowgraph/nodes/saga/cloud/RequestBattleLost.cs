/*
 * Reports a lost battle to the server and fires OnFinished once the reply arrives. start pauses
 * the music, builds the battle report with createNotifyData and logs an analytics event. It then
 * queues the server requests in one UnifiedRequest batch and sends them. The reply handler ends
 * the node, stores the server's result on the battle and schedules an interstitial ad. The report
 * lists every player-side slot, dead or alive, with its HP, kills and kept effects.
 */
using Saga.Common;
using Saga.Database.Entities;
using System;
using UnityEngine;


namespace flowgraph.nodes.saga.cloud{
	using AE;
	using ChartboostSDK;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnFinished", AnchorType.Sync)]
	[FlowgraphOutput("OnFailed", AnchorType.Sync)]
	[System.Serializable]
	public class RequestBattleLost: Node{
		
		public RequestBattleLost() {
		}
		
		public void Sync(){
			start();
		}

		public override void start ()
		{
		    SoundManager.sharedManager.music.pause();
			NotifyBattleData notifyValues = createNotifyData();

			// The event name joins the STAGE_FAILED name, an underscore and the quest id, so quest
			// 12 gives that name followed by _12; the event is valued with the player's level.
			GA.EventDesign(EnumClassGAEvent.name(GAEvent.STAGE_FAILED) + "_" + notifyValues.QuestId, PlayerData.StatusBarInfo.level);
			UnifiedRequest request = UnifiedRequest.Instance;
			request.AppendRequest(RequestMode.ProcessBattleResult);
			
			// A killed boss completes the quest and marks it done on the map; otherwise the player
			// goes back to the sub-quest and the units are revived.
			if (BattleController.Instance != null && BattleController.Instance.battle != null && BattleController.Instance.battle.bossKilled){    			
				request.AppendRequest(RequestMode.CompleteQuest);
				SceneMap.self.MarkQuestComplete(BattleController.Instance.battle.MainQuestId);
			} else {
				request.AppendRequest(RequestMode.GotoSubQuest, RequestMode.ReviveUnits);
				PlayerData.AppendRequestReviveUnits();
			}
			
			request.AppendInputField(InputParam.PlayerId, BattleController.Instance.battle.PlayerId);
			request.AppendInputField(InputParam.QuestId, BattleController.Instance.battle.MainQuestId);
			request.AppendInputField(InputParam.NotifyBattleData, notifyValues);
			request.Send( (DBOutput outputData)=>{
				// The handler acts only while the node runs, so a reply that arrives after the
				// node was ended is ignored.
				if (isRunning){
					end(); 
					if (BattleController.Instance && BattleController.Instance.battle!=null) {
						BattleController.Instance.battle.LastNotifyBattleResult = outputData.NotifyBattle;
					}
					
					// The ad check runs LoadingScreen.fadeTime plus 0.05 seconds later, after
					// OnFinished has already fired below.
					TweenEngine.Instance.InvokeDelayed(()=>{

						if (AdsManager.Instance.CBHasInterstitial(CBLocation.Default))
						{
							AdsManager.Instance.CBShowInterstitial(CBLocation.Default, delegate ()
							{
								Utils.print("After Failed Screen Interstitial Finished!");
							});
						}

						return false;
					}, LoadingScreen.fadeTime + 0.05f);
					
					SyncVia ("OnFinished"); 
				}
			} );

			base.start ();
		}

		//Parse battle data and create a new NotifyBattleData object
		NotifyBattleData createNotifyData()
		{
			NotifyBattleUnitDataList playerUnits = new NotifyBattleUnitDataList();
			
            BattleSlots playerUnitSlots = BattleController.Instance.AllSlots.WithRelation(Relation.Player);

			foreach (BattleSlotBase slot in playerUnitSlots)
			{

				PersistentStatList statsPersistent = new PersistentStatList();
				
				statsPersistent.setStatValue(SkillStats.HP, slot.statsRel.HP);
				
				PersistentActionList actionsPersistent = new PersistentActionList();
				

				foreach (Effect effect in slot.effects) {
					// Only transformation and hidden effects are kept. Each is copied by parsing
					// the action's JSON into a new PersistentAction stamped with the effect's
					// start.
					if (effect.action.Type == SkillTypes.Transformation || effect.action.Type == SkillTypes.HiddenEffect) {
						PersistentAction action = new PersistentAction();
						action.Parse(effect.action.ToJSON);
						action.AppliedOn = effect.start;
						
						actionsPersistent.Add(action);
					}
				}

				// In a loss, every unit reports 0 experience.
				playerUnits.Add(new NotifyBattleUnitData(slot.Entity.UnitID,
				                                           slot.Slot, 
				                                           statsPersistent,
				                                           actionsPersistent,
				                                           slot.kills,
				                                           0,
				                                           slot.Alive));
			}
			
			// Gems are reported as bought plus gained, so 5 bought and 3 gained give 8; battle
			// experience is reported as 0.
			return new NotifyBattleData(PlayerInfo.sharedInstance.playerId,
			                            BattleController.Instance.battle.MainQuestId,
			                            BattleController.Instance.battle.SubQuestId,
			                            BattleController.Instance.battle.Floor,
			                            0,
			                            BattleController.Instance.battle.GemsBought + BattleController.Instance.battle.GemsGained,
			                            0f,
			                            playerUnits){
				ItemsUsed = BattleController.Instance.battle.ItemsUsed
			};
		}
	}
}
