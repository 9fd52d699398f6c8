/*
 * Declares a flowgraph node with a Sync input and an OnClose output, and no behavior of its own.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.ui
{
    [FlowgraphInput("Sync")]
    [FlowgraphOutput("OnClose")]
    [Serializable]
    public class ShowBattleWon : Node
    {
    }
}
