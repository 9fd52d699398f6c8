/*
 * Reports the start of a wave for the configured relation to BattleHandler, then passes control on
 * through Sync.
 */
using UnityEngine;
using System;



namespace flowgraph.nodes.saga.battle.events{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SendWaveStarted: Node{
		public Relation relation;
		
		public SendWaveStarted() {
		}
		
		public void Sync(){
			BattleHandler.Instance.callWaveStarted(relation);
			SyncVia("Sync");
		}
	}
}
