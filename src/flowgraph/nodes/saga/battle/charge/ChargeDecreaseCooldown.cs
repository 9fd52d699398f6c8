/*
 * Lowers the charge cooldown of the slot given on the unit input and branches on whether the slot
 * is now charged. When it is, the slot's super skill is published as skill.
 */
using Saga.Common.Entity;
using Saga.Database.Args;
using Saga.Database.Entities;
using Saga.Database.Entities.Enums;
using UnityEngine;
using 	Saga.Common;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]
	[FlowgraphInput ("Sync")]
	[FlowgraphOutput ("Sync")]
	[FlowgraphOutput ("OnNotCharged", AnchorType.Out)]
	[FlowgraphOutput ("OnCharged", AnchorType.Out)]
	[FlowgraphOutput ("skill", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	[FlowgraphInput ("unit", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	public class ChargeDecreaseCooldown : Node
	{
		#region Public
		public void Sync ()
		{
			// A missing input, or a value that is not a BattleSlotBase, gives null and takes the
			// OnNotCharged branch.
			BattleSlotBase slot=(getInputValue("unit", null) as BattleSlotBase);
			if (slot!=null)
			{
				bool wasCharged=slot.IsCharged;
				slot.decreaseChargeCooldown();
				
				if (slot.IsCharged)
				{
					setValue("skill",slot.SuperSkill);
					SyncVia ("OnCharged");
				}
				else
				{
					SyncVia ("OnNotCharged");
				}
				
			}
			else
			{
				SyncVia("OnNotCharged");
			}

			// Fires after the branch output on every path, so anything wired to Sync runs second.
			SyncVia ("Sync");

		}
		#endregion


	}
}
