/*
 * Reports the end of a wave for the configured relation to BattleHandler, then passes control on
 * through Sync.
 */
using UnityEngine;
using System;



namespace flowgraph.nodes.saga.battle.events{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SendWaveEnded: Node{
		public Relation relation;
		
		public SendWaveEnded() {
		}
		
		public void Sync(){
			BattleHandler.Instance.callWaveEnded(relation);
			SyncVia("Sync");
		}
	}
}
