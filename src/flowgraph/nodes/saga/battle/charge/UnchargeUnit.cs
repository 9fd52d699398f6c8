/*
 * Flow-graph node with a unit input that passes control straight on through its Sync output.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]

	[FlowgraphOutput ("Sync")]
	[FlowgraphInput ("Sync")]
	[FlowgraphInput ("unit", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	public class UnchargeUnit : Node
	{
		#region Public
		public void Sync ()
		{
			
			BattleSlotBase slot=(getInputValue("unit", null) as BattleSlotBase);
			
			SyncVia ("Sync");
		}
		#endregion
		
		
	}
}
