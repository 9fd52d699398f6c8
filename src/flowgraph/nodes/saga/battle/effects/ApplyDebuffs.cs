/*
 * Forwards the Sync input straight to the Sync output with no other work.
 */
using UnityEngine;
using System;



namespace flowgraph.nodes.saga.battle.effects{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class ApplyDebuffs : Node{
		public ApplyDebuffs() {
		}
		
		
		public void Sync(){
			
			
			SyncVia("Sync");
		}
	}
}
