/*
 * Reports the start of the turn held in BattleController's current Turn value to BattleHandler,
 * then fires Sync.
 */
using UnityEngine;
using System;



namespace flowgraph.nodes.saga.battle.events{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SendTurnStarted: Node{
		
		public SendTurnStarted() {
		}
		
		public void Sync(){
			BattleHandler.Instance.callTurnStarted(BattleController.Instance.Turn);
			SyncVia("Sync");
		}
	}
}
