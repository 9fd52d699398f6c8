/*
 * Flips the battle panel's autofight value on each pass, so two passes restore it, then fires
 * Sync.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.panel{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class ToggleAutoFight : Node{
		
		public ToggleAutoFight() {
		}
		
		public void Sync(){
			BattleController.Instance.battlePanel.toggleAutofightValue ();
			SyncVia ("Sync");
		}

	}
}
