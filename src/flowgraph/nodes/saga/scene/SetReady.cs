/*
 * Marks the current scene ready through IScene.CurrentScene, then fires Sync to hand control to
 * the next node.
 */
using System;
using Saga.Common;
using UnityEngine;

namespace flowgraph.nodes.saga.scene{
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SetReady: Node{
		
		public SetReady() {
		}
		
		public void Sync(){
			IScene.CurrentScene.setReady();
			SyncVia ("Sync");
		}
	}
}
