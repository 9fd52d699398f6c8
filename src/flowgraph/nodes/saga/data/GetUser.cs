/*
 * Flowgraph node that reloads saved player data, then publishes the user id, name and password as
 * strings and fires its Sync output.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.data
{
    [FlowgraphInput("Sync")]
    [FlowgraphOutput("Sync")]
    [FlowgraphOutput("userId")]
    [FlowgraphOutput("userName")]
    [FlowgraphOutput("userPass")]
    [Serializable]
    public class GetUser : Node
    {
        public GetUser() { }

        public void Sync()
        {
            // Reloads first so the values read come from saved data.
            PlayerInfo.sharedInstance.Load();
            string id = PlayerInfo.sharedInstance.userId.ToString();
            string name = PlayerInfo.sharedInstance.userName.ToString();
            string pass = PlayerInfo.sharedInstance.userPass.ToString();

            setValue("userId", id);
            setValue("userName", name);
            setValue("userPass", pass);

            SyncVia("Sync");
        }
    }
}
