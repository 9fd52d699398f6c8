/*
 * Delays a flow by one update: Sync starts the node, and the next update that finds it running
 * ends it and fires the Sync output.
 */
using System;
using Saga.Common;
using UnityEngine;

namespace flowgraph.nodes.common{
	using AE;
	
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class WaitOneFrame: Node{
		
		public WaitOneFrame() {
		}
		
		public void Sync(){
			start();
		}
		public override void update (float dt)
		{
			base.update (dt);
			if (isRunning) {
				end();
                SyncVia("Sync");
			}
		}
		
	}
}
