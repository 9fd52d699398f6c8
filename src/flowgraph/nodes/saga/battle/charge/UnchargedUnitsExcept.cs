/*
 * Clears the charged state of each live player unit that is charged, except the one given on
 * exceptUnit. It then fires OnFound if any unit was cleared or OnNotFound if none, and fires Sync
 * after either branch.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.charge{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphInput("exceptUnit", AnchorType.Object)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnFound", AnchorType.Sync)]
	[FlowgraphOutput("OnNotFound", AnchorType.Sync)]
	[System.Serializable]
	public class UnchargedUnitsExcept: Node{
		public bool skillUsed = true;
		
		public UnchargedUnitsExcept() {
		}

		public void Sync(){
			// An input that is missing or is not a BattleSlotBase comes back null, and then no
			// unit is excluded.
			BattleSlotBase exceptUnit = getInputValue("exceptUnit", null) as BattleSlotBase;
			bool success = false;

			BattleSlots playerSlots = BattleController.Instance.AllSlots.AllNotEmpty().Alive().WithFraction(Fractions.Player);
			
			foreach(BattleSlotBase slot in playerSlots){
				if (slot.IsCharged){
					if (exceptUnit == null || exceptUnit != slot){
						slot.resetChargedState(skillUsed);
						success = true;
					}
				}
			}

			if (success){
				SyncVia("OnFound");
			} else {
				SyncVia("OnNotFound");
			}
			
			SyncVia("Sync");
		}
	}
}
