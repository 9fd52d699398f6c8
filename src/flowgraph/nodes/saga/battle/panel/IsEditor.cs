/*
 * Branches on whether the game runs inside the Unity editor, firing OnEditor if so and
 * OnApplication otherwise; no Sync output follows either branch.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.battle.panel{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnEditor", AnchorType.Sync)]
	[FlowgraphOutput("OnApplication", AnchorType.Sync)]
	[System.Serializable]
	public class IsEditor: Node{
		
		public IsEditor() {
		}
		
		public void Sync(){
			
			if (Application.isEditor){
				SyncVia("OnEditor");
			} else {
				SyncVia("OnApplication");
			}
			
		}
	}
}
