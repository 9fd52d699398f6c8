/*
 * Reports the end of the battle with the configured winner side to BattleHandler, then passes
 * control on through Sync.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.events{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SendBattleEnded: Node{
		public Relation winner;
		
		public SendBattleEnded() {
		}
		
		public void Sync(){
			BattleHandler.Instance.callBattleEnded(winner);
			SyncVia("Sync");
		}
	}
}
