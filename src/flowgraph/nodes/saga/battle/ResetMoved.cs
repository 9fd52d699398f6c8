/*
 * Clears the moved flag on every live unit so each can act again, then passes the pulse on.
 */
using UnityEngine;
using Saga.Common;
using Saga;

namespace flowgraph.nodes.saga.battle {
    [FlowgraphInput("Sync", AnchorType.Input)]
    [FlowgraphOutput("Sync", AnchorType.Input)]
    public class ResetMoved : flowgraph.Node {
        public ResetMoved() {

        }

        public void Sync()
        {
            // Without a BattleController nothing is cleared, but the pulse is still forwarded.
            if (BattleController.Instance != null)
            {
                BattleSlots slots = BattleController.Instance.AllSlots.Alive();
                foreach (BattleSlotBase slot in slots)
                {
                    slot.setMoved(false);
                }
            }

            SyncVia("Sync");
        }
    }
}
