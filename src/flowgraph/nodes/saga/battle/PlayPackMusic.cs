/*
 * Reloads the player's data, plays the battle music if the R.Music check passes, and then passes
 * the pulse straight on.
 */
using UnityEngine;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
    [FlowgraphInput("Sync", AnchorType.Input)]

    [FlowgraphOutput("Sync", AnchorType.Input)]

    public class PlayPackMusic : flowgraph.Node
    {

        public PlayPackMusic()
        {

        }


        public void Sync()
        {
            PlayerInfo.sharedInstance.Load();
            if (R.Music)
            {
                BattleController.Instance.playMusic();
            }
            SyncVia("Sync");
        }

    }
}
