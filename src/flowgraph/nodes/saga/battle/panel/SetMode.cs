/*
 * Passes the configured relation to the battle panel's setTurn, then fires Sync to hand control to
 * the next node.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.panel{
	using Saga.Common;

	using AE;

	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SetMode : Node{
		public Relation relation;
		
		public SetMode() {
		}

		public void Sync(){

			BattleController.Instance.battlePanel.setTurn (relation);
			SyncVia("Sync");
		}
	}
}
