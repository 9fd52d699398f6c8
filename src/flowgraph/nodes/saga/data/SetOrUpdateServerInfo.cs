/*
 * Flowgraph node that copies the serverInfo input into the player's client info when the input is
 * a ServerInfo, and logs an error otherwise.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
	[FlowgraphNode("SetOrUpdateServerInfo")]
	[FlowgraphInput("Sync")]
	[FlowgraphInput("serverInfo")]
	[FlowgraphOutput("Sync")]
	[Serializable]
	public class SetOrUpdateServerInfo : Node
	{
		public SetOrUpdateServerInfo()
		{}

        public void Sync()
        {
            var serverInfo = getInputValue("serverInfo", null) as ServerInfo;
            if (serverInfo != null)
            {
                PlayerInfo.sharedInstance.clientInfo.setServerInfo(serverInfo);
            }
            else
                GameConsole.LogError("Server Info is NULL!");
            // Sync fires in both cases, so the graph continues even without server info.
            SyncVia("Sync");
        }
	}
}
