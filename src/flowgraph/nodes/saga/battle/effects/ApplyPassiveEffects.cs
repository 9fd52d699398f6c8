/*
 * Runs one update of each passive effect on every live battle slot, keeping only effects whose
 * side passes the applyTo filter. Sync gathers the slots, updateEffect walks one slot's effects
 * positive first between start and end notifications, and checkRelation picks effects by side.
 * When EffectList.debug is set, each applied or skipped effect is logged with its localized title.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.effects{
	using Saga.Common;

	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class ApplyPassiveEffects : Node{
		public Relation applyTo;
		private BattleSlots characters;
		private BattleSlots alive;
		private BattleSlots targets;
		private int targetCount;

		public bool applyCooldown = true;

		public ApplyPassiveEffects() {
		}

		public void Sync(){
			// characters includes dead slots and is handed to each effect update; only the live
			// ones are visited.
			characters = BattleController.Instance.AllSlots.AllNotEmpty();
			alive = characters.Alive();
			targets = alive;

			targetCount = targets.Count;
			if(EffectList.debug) {
				Debug.LogFormat("-----------------------------------------------------------------------------------------");
				Debug.LogFormat ("APPLYING PASSIVE EFFECTS FOR {0}", targets.ToString ());
			}

			for(int i = 0; i < targetCount; ++i){
				updateEffect(targets[i]);

			}
			SyncVia("Sync");
		}

		private bool checkRelation(Relation relation){
			if (relation == applyTo){
				return true;
			}

			return false;
		}

		/// <summary>
		/// Resolves which side an effect counts for. A player slot with a player action counts as
		/// Player, and a player slot with any other action counts as Ennemy; for other slots the
		/// mapping is reversed, and Both skips the test.
		/// </summary>
		private bool checkRelation(Effect effect){
			if (applyTo == Relation.Both){
				return true;
			}

			if (effect.slot.Relation == Relation.Player){
				if (effect.action.Relation == Relation.Player) {
					return checkRelation(Relation.Player);
				} else {
					return checkRelation(Relation.Ennemy);	
				}
			}

			if (effect.action.Relation == Relation.Player){
				return checkRelation(Relation.Ennemy);
			} else {
				return checkRelation(Relation.Player);
			}
		}		

		private void updateEffect(BattleSlotBase slot){
			if (slot.effects.Count > 0){
				if(EffectList.debug)
					Debug.LogFormat("APPLYING PASSIVE EFFECTS FOR {0}", slot.Title);

				BattleHandler.Instance.callEffectUpdateStarted(slot);
				EffectList list = slot.effects.positiveFirst();

				foreach(Effect effect in list){
					if(EffectList.debug)
						Debug.LogFormat("EFFECT: {0}", LocalLang.findTextWithStringId(effect.action.getTitleId()));

					if(effect.action.IsPassive){
						if (checkRelation(effect)){
							slot.effects.updateSingleEffect(effect, slot, characters, applyCooldown, true);
						} else if(EffectList.debug) {
							Debug.LogFormat("SKIP: RELATION {0}", LocalLang.findTextWithStringId(effect.action.getTitleId()));
						}	
					} else if(EffectList.debug) {
						Debug.LogFormat("SKIP: NOT PASSIVE {0}", LocalLang.findTextWithStringId(effect.action.getTitleId()));
					}
				}

				// Effect state and then visuals are refreshed once per slot, after all its effects
				// ran and before the end notification.
				slot.updateEffects();
				slot.updateVisualStates();
				BattleHandler.Instance.callEffectUpdateEnded(slot);
			}
		}


		#region implemented abstract members of Node

		public override string Title{
			get {
				return title + ":" + applyTo.ToString();
			}
		}
		
		#endregion
	}
}
