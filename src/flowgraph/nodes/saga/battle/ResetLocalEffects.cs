/*
 * Calls resetLocalEffects on every live, non-empty slot of the chosen relation. It then makes one
 * callLocalEffectsReset call for the whole batch and passes the pulse on.
 */
using UnityEngine;
using System;
using Saga.Common;
using Saga;

namespace flowgraph.nodes.saga.battle {
    [Serializable]
    [FlowgraphInput("Sync", AnchorType.Input)]

    [FlowgraphOutput("Sync", AnchorType.Input)]
    public class ResetLocalEffects : flowgraph.Node {
        /// <summary>
        /// Set in the inspector; only slots with this relation are reset.
        /// </summary>
        public Relation relation;

        public ResetLocalEffects() {

        }

        public void Sync()
        {
            if (EffectList.debug) {
                Debug.LogFormat("-----------------------------------------------------------------------------------------");
                Debug.LogFormat("RESETING EFFECTS - PASSIVE");
            }
            BattleSlots slots = BattleController.Instance.AllSlots.AllNotEmpty().Alive().WithRelation(relation);
            foreach (BattleSlotBase slot in slots)
            {
                slot.resetLocalEffects();
            }

            // Called once after all slots are reset, not once per slot, so listeners see the
            // finished state.
            BattleHandler.Instance.callLocalEffectsReset();

            SyncVia("Sync");
        }
    }
}
