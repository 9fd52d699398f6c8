/*
 * Flowgraph node that stores the playerId input string on the shared player info, saves it, and
 * fires Sync.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
	[FlowgraphInput("Sync")]
	[FlowgraphInput("playerId")]
	[FlowgraphOutput("Sync")]
	[Serializable]
	public class SetPlayerId : Node
	{
		public SetPlayerId() { }

        public void Sync()
        {
            PlayerInfo.sharedInstance.playerId = getInputString("playerId");
            PlayerInfo.sharedInstance.Save();

            SyncVia("Sync");
        }
	}
}
