/*
 * Resets the charged state of the slot given on the unit input, passing true, then continues
 * through Sync; a null or non-slot input skips the reset.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]

	[FlowgraphOutput ("Sync")]
	[FlowgraphInput ("Sync")]
	[FlowgraphInput ("unit", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	public class ChargeReset : Node
	{
		#region Public
		public void Sync ()
		{
			BattleSlotBase slot=(getInputValue("unit", null) as BattleSlotBase);
			if (slot!=null)
			{
				slot.resetChargedState(true);
			}

			SyncVia ("Sync");
		}
		#endregion
		
		
	}
}
