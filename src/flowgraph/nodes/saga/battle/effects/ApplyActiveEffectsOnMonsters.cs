/*
 * Passes control straight from the Sync input to the Sync output, doing no other work on the way.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.effects{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class ApplyActiveEffectsOnMonsters : Node{
		public ApplyActiveEffectsOnMonsters() {
		}
		
		
		public void Sync(){
			
			
			SyncVia("Sync");
		}
	}
}
