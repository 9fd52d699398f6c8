/*
 * Flowgraph node that reloads saved player data and routes on whether the stored user info is
 * valid. Valid info publishes the saved name and password and fires OnOldUser. Invalid info logs
 * an error, puts the device name in place of the user name while keeping the saved password, and
 * fires OnNewUser.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.data
{
    [FlowgraphInput("Sync")]
    [FlowgraphOutput("OnOldUser")]
    [FlowgraphOutput("OnNewUser")]
    [FlowgraphOutput("userName")]
    [FlowgraphOutput("userPass")]
    [Serializable]
    public class GetUserEx : Node
    {
        public GetUserEx() { }

        public void Sync()
        {
            PlayerInfo.sharedInstance.Load();
            string name = PlayerInfo.sharedInstance.userName.ToString();
            string pass = PlayerInfo.sharedInstance.userPass.ToString();

            if (PlayerInfo.sharedInstance.isUserInfoValid() == false)
            {
                Debug.LogError("Invalid user info");

                name = PlayerInfo.sharedInstance.deviceName;

                setValue("userName", name);
                setValue("userPass", pass);

                SyncVia("OnNewUser");
            }
            else
            {
                setValue("userName", name);
                setValue("userPass", pass);

                SyncVia("OnOldUser");
            }
        }
    }
}
