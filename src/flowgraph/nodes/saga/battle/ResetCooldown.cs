/*
 * Forwards each Sync pulse straight to its Sync output; the unit input declared on the class is
 * not read here.
 */
using UnityEngine;
using System;
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using Saga;

namespace flowgraph.nodes.saga.battle {
	[Serializable]
	[FlowgraphInput("Sync", AnchorType.Input)]
	[FlowgraphInput("unit", AnchorType.DataInObject)]

	[FlowgraphOutput("Sync", AnchorType.Input)]
	public class ResetCooldown : flowgraph.Node 
	{
		public ResetCooldown() 
		{
		}

		public void Sync()
		{
			SyncVia("Sync");
		}
	}
}
