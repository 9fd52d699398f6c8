/*
 * Declares a flowgraph node with a Sync input and OnOk and OnRestart outputs, and no behavior of
 * its own.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.ui
{
    [FlowgraphInput("Sync")]
    [FlowgraphOutput("OnOk")]
    [FlowgraphOutput("OnRestart")]
    [Serializable]
    public class ShowBattleLost : Node
    {
    }
}
