/*
 * Flowgraph node that stores the userId input string on the shared player info, persists it with
 * Save, and fires Sync.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.data
{
    [FlowgraphInput("Sync")]
    [FlowgraphInput("userId")]
    [FlowgraphOutput("Sync")]
    [Serializable]
    public class SetUserId : Node
    {
        public SetUserId() { }

        public void Sync()
        {
            PlayerInfo.sharedInstance.userId = getInputString("userId");
            PlayerInfo.sharedInstance.Save();

            SyncVia("Sync");
        }
    }
}
