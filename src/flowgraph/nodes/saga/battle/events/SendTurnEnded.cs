/*
 * Reports the end of the turn held in BattleController's current Turn value to BattleHandler, then
 * fires Sync.
 */
using UnityEngine;
using System;



namespace flowgraph.nodes.saga.battle.events{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SendTurnEnded: Node{
		
		public SendTurnEnded() {
		}
		
		public void Sync(){
			BattleHandler.Instance.callTurnEnded(BattleController.Instance.Turn);
			SyncVia("Sync");
		}
	}
}
