/*
 * Flowgraph node that publishes the stored player id as a string and fires OnSuccess when it is
 * non-empty. Otherwise it logs an error and fires OnFailed.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.data
{
	[FlowgraphInput("Sync")]
	[FlowgraphOutput("OnSuccess")]
	[FlowgraphOutput("OnFailed")]
	[FlowgraphOutput("playerId")]
	[Serializable]
	public class GetPlayerId : Node
	{
		public GetPlayerId() { }

		public void Sync()
		{
			string playerId = PlayerInfo.sharedInstance.playerId.ToString();

			if (!string.IsNullOrEmpty(playerId))
			{
				setValue("playerId", playerId);
				
				SyncVia("OnSuccess");
			}
			else
			{
				Debug.LogError("Player id is NULL");

				SyncVia("OnFailed");
			}
		}
	}
}
