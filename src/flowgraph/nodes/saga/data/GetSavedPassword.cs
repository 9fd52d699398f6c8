/*
 * Flowgraph node that publishes the stored player id on its playerId output and fires OnSuccess.
 * If that id's string form is empty, it fires OnFailed without setting the output.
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
    public class GetSavedPassword : Node
    {
        public GetSavedPassword() { }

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
                SyncVia("OnFailed");
            }
        }
    }
}
