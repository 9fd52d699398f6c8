/*
 * Listens to room events while running. Whenever any user leaves the room, it opens the
 * connection-lost dialog. This check does not look at the battle result, unlike
 * PvPConnectionChecker. The join and chat handlers are empty. end removes all three subscriptions.
 */
using UnityEngine;
using Saga.Common;
using Saga.Common.SkillModifiers;
using Saga.Common.Effects;
using Saga.Database.Entities;


namespace flowgraph.nodes.saga.battle {
    [FlowgraphInput("Sync", AnchorType.Input)]

    [FlowgraphOutput("OnEnemyMoved", AnchorType.DataInObject)]
    [FlowgraphOutput("OnEnemySelected", AnchorType.DataInObject)]
    [FlowgraphOutput("OnUnitDeselected", AnchorType.DataInObject)]
    [FlowgraphOutput("OnSkipMove", AnchorType.DataInObject)]
    
    public class PvPMgr : Node {

        public PvPMgr() {

        }

        public void Sync()
        {
            start();
        }

		public override void start()
		{
			base.start();
            AppWarpConnection.Instance.OnUserJoinedRoom += Instance_OnUserJoinedRoom;
            AppWarpConnection.Instance.OnUserLeftRoom += Instance_OnUserLeftRoom;
            AppWarpConnection.Instance.OnChatReceiver += Instance_OnChatReceiver;
		}

        public override void end()
        {
            AppWarpConnection.Instance.OnUserJoinedRoom -= Instance_OnUserJoinedRoom;
            AppWarpConnection.Instance.OnUserLeftRoom -= Instance_OnUserLeftRoom;
            AppWarpConnection.Instance.OnChatReceiver -= Instance_OnChatReceiver;
            base.end();
        }

        void Instance_OnChatReceiver(string message, string sender)
        {
            
        }

        void Instance_OnUserLeftRoom(string roomId, string userName)
        {
            // Opens the dialog on every leave event, even after the match has ended.
            PanelManager.showAllDialogs("popUpPvPLost");
        }

        void Instance_OnUserJoinedRoom(string roomId, string userName)
        {
            
        }

    }
}
