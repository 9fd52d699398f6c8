/*
 * Records the PvP result chosen in the inspector on the current battle, and leaves the network
 * room. For a Pause result it first sends a "leave" chat message, which PvPConnectionChecker on
 * the other side turns into EnemyLeft. The room is left and joinedRoomId is cleared even when
 * there is no battle, and the pulse is always passed on.
 */
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Common.SkillModifiers;
using Saga.Common.Effects;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;
using SimpleJSON;


namespace flowgraph.nodes.saga.battle
{
    [FlowgraphInput("Sync", AnchorType.Input)]

    [FlowgraphOutput("Sync", AnchorType.Input)]
    public class PvPLeave : Node
    {
        public BattleInfoBase.PvPResult result;

        public PvPLeave()
        {

        }

        public void Sync()
        {
            if (BattleController.Instance && BattleController.Instance.battle != null)
            {
                BattleController.Instance.battle.pvpResult = this.result;
                
                // The chat is sent before the room is left below, while the room is still joined.
                if (result == BattleInfoBase.PvPResult.Pause && AppWarpConnection.Instance)
                {
                    JSONClass obj = new JSONClass();
                    obj["op"] = "leave";
                    AppWarpConnection.Instance.SendChat(obj.ToString());
                }
            }

            if (AppWarpConnection.Instance)
            {
                AppWarpConnection.Instance.UnsubscribeRoom(AppWarpConnection.Instance.joinedRoomId, null);
				AppWarpConnection.Instance.LeaveRoom(AppWarpConnection.Instance.joinedRoomId, null);
                // Cleared after both calls have used the old room id.
                AppWarpConnection.Instance.joinedRoomId = string.Empty;
            }

            SyncVia("Sync");
        }


    }
}
