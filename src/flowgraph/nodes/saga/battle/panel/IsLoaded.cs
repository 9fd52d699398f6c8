/*
 * result is set to true before the test, so each Sync takes the OnLoaded branch and OnNotLoaded is
 * not reached.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.battle.panel{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnLoaded", AnchorType.Sync)]
	[FlowgraphOutput("OnNotLoaded", AnchorType.Sync)]
	[System.Serializable]
	public class IsLoaded : Node{
		
		public IsLoaded() {
		}
		
		public void Sync(){
			bool result = true;

			if (result){
				SyncVia("OnLoaded");
			} else {
				SyncVia("OnNotLoaded");
			}
		}
	}
}
