/*
 * Reports a turn change for the configured relation to BattleHandler, then passes control on
 * through Sync.
 */
using UnityEngine;
using System;



namespace flowgraph.nodes.saga.battle.events{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SendTurnChanged: Node{
		public Relation relation;
		
		public SendTurnChanged() {
		}
		
		public void Sync(){
			BattleHandler.Instance.callTurnChanged(relation);
			SyncVia("Sync");
		}
	}
}
