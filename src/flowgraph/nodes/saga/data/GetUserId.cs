/*
 * Flowgraph node that publishes the stored user id as a string and fires OnSuccess. If that string
 * is empty, it fires OnFailed without setting the output.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.data
{
    [FlowgraphInput("Sync")]
    [FlowgraphOutput("OnSuccess")]
    [FlowgraphOutput("OnFailed")]
    [FlowgraphOutput("userId")]
    [Serializable]
    public class GetUserId : Node
    {
        public GetUserId() { }

        public void Sync()
        {
            string userId = PlayerInfo.sharedInstance.userId.ToString();

            if (!string.IsNullOrEmpty(userId))
            {
                setValue("userId", userId);

                SyncVia("OnSuccess");
            }
            else
            {
                SyncVia("OnFailed");
            }
        }
    }
}
