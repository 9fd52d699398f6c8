/*
 * Watches a running PvP match for the other player going away and routes the result to one of
 * three outputs. A "leave" chat message ends the node as OnEnemyLeft. A user leaving the room
 * opens the connection-lost dialog, and the dialog's answer then resumes or destroys the session.
 * The node also ends without firing any output when the battle ends. end detaches from every
 * source it subscribed to, including the dialog.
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

    [FlowgraphOutput("OnSessionResumed", AnchorType.Output)]
    [FlowgraphOutput("OnSessionDestroyed", AnchorType.Output)]
    [FlowgraphOutput("OnEnemyLeft", AnchorType.Output)]
    public class PvPConnectionChecker : Node
    {
        public PvPConnectionChecker()
        {

        }

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            AppWarpConnection.Instance.OnUserLeftRoom += Instance_OnUserLeftRoom;
            AppWarpConnection.Instance.OnChatReceiver += Instance_OnChatReceiver;
            BattleHandler.Instance.OnBattleEnded += Instance_OnBattleEnded;
        }

        /// <summary>
        /// Reacts to the JSON {"op":"leave"} that PvPLeave sends for a Pause result; messages that
        /// do not parse to a JSON object fail the null check and are ignored.
        /// </summary>
        void Instance_OnChatReceiver(string message, string sender)
        {
            var obj = JSON.Parse(message).AsObject;
            if (obj != null && obj["op"].Value == "leave")
            {
                BattleController.Instance.battle.pvpResult = BattleInfoBase.PvPResult.EnemyLeft;
                this.end();
                base.SyncVia("OnEnemyLeft");
            }
        }

        void Instance_OnBattleEnded(Relation turn)
        {
            this.end();
        }

        /// <summary>
        /// Removes the dialog handler if the dialog is present, because OnUserLeftRoom may have
        /// added it without the node having ended.
        /// </summary>
        public override void end()
        {
            UIPanelMatchmakingConnectionLost panel = PanelManager.findAllDialogs("popUpPvPLost") as UIPanelMatchmakingConnectionLost;
            if (panel && panel.OnPanelResult != null)
            {
                panel.OnPanelResult -= OnPanelResult;
            }
            AppWarpConnection.Instance.OnChatReceiver -= Instance_OnChatReceiver;
            BattleHandler.Instance.OnBattleEnded -= Instance_OnBattleEnded;
            AppWarpConnection.Instance.OnUserLeftRoom -= Instance_OnUserLeftRoom;
            base.end();
        }

        void Instance_OnUserLeftRoom(string roomId, string userName)
        {
            if (BattleController.Instance && BattleController.Instance.battle != null )
            {
                // The dialog is skipped once the match already has a final result of Lose, Win or
                // EnemyLeft.
                if (BattleController.Instance.battle.pvpResult != BattleInfoBase.PvPResult.Lose &&
                    BattleController.Instance.battle.pvpResult != BattleInfoBase.PvPResult.Win &&
                    BattleController.Instance.battle.pvpResult != BattleInfoBase.PvPResult.EnemyLeft)
                {
                    UIPanelMatchmakingConnectionLost panel = PanelManager.findAllDialogs("popUpPvPLost") as UIPanelMatchmakingConnectionLost;
                    if (panel)
                    {
                        PanelManager.showAllDialogs("popUpPvPLost");
                        // Removing before adding keeps a single subscription when several leave
                        // events arrive.
                        panel.OnPanelResult -= OnPanelResult;
                        panel.OnPanelResult += OnPanelResult;
                    }
                }
            }
        }

        void OnPanelResult(DialogResult result)
        {
            // Okay fires OnSessionResumed and leaves the node running and subscribed; Cancel ends
            // the node first. Other results do nothing.
            switch (result)
            {
                case DialogResult.Okay:
                    base.SyncVia("OnSessionResumed");
                    break;
                case DialogResult.Cancel:
                    this.end();
                    base.SyncVia("OnSessionDestroyed");
                    break;
            }
        }
    }
}
