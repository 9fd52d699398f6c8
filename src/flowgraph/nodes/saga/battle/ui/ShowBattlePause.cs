/*
 * Flowgraph node whose Sync input passes straight through to its OnClose output.
 */
using UnityEngine;
using System;
using Saga.Common;
using Saga.Localization;

namespace flowgraph.nodes.saga.battle.ui
{
	[FlowgraphInput("Sync")]
	[FlowgraphOutput("OnClose")]
	[Serializable]
	public class ShowBattlePause : Node
	{
		public ShowBattlePause()
		{}

		public void Sync()
		{
            SyncVia("OnClose");
		}
	}
}
