/*
 * Reports the start of the battle with the configured relation to BattleHandler, then passes
 * control on through Sync.
 */
using UnityEngine;
using System;



namespace flowgraph.nodes.saga.battle.events{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SendBattleStarted: Node{
		public Relation relation;
		
		public SendBattleStarted() {
		}
		
		public void Sync(){
			BattleHandler.Instance.callBattleStarted(relation);
			SyncVia("Sync");
		}
	}
}
