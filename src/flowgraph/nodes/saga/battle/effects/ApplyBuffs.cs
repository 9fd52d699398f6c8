/*
 * Forwards the Sync input straight to the Sync output with no other work.
 */
using UnityEngine;
using System;



namespace flowgraph.nodes.saga.battle.effects{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class ApplyBuffs : Node{
		public ApplyBuffs() {
		}
		
		
		public void Sync(){
			
			
			SyncVia("Sync");
		}
	}
}
