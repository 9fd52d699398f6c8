/*
 * Chooses the skill the following battle steps should use. For a unit input, it echoes the unit
 * and emits the slot's super skill on OnCharged when the slot is charged and can apply the charge,
 * or its active skill on OnNotCharged. Without a unit, itemSkill passes through as updatedSkill on
 * OnNotCharged.
 */
using Saga.Database.Entities;
using Saga.Database.Entities.Enums;
using 	Saga.Common;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]
	[FlowgraphInput ("Sync")]
	[FlowgraphOutput ("Sync")]
	[FlowgraphOutput ("OnNotCharged", AnchorType.Out)]
	[FlowgraphOutput ("OnCharged", AnchorType.Out)]
	[FlowgraphOutput ("unit", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	[FlowgraphInput ("unit", AnchorType.In | AnchorType.Out | AnchorType.Value)]

	[FlowgraphOutput ("updatedSkill", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	[FlowgraphInput ("itemSkill", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	public class IsCharged : Node
	{
		#region Public
		public void Sync ()
		{

			BattleSlotBase slot = (getInputValue("unit", null) as BattleSlotBase);

			if (slot!=null)
			{
				setValue("unit", slot);
				// Both conditions are required: a charged slot that cannot apply its charge still
				// gets its active skill.
				if (slot.IsCharged && slot.CanApplyCharge)
				{
					setValue ("updatedSkill", slot.SuperSkill);
					SyncVia ("OnCharged");
				}
				else
				{
					setValue ("updatedSkill",slot.ActiveSkill);
					SyncVia ("OnNotCharged");
				}
			}
			else
			{
				// A missing or non-SkillInfo itemSkill sets updatedSkill to null.
				var skillInfo=(getInputValue("itemSkill",null) as SkillInfo);
				
	
				setValue("updatedSkill",skillInfo);
				SyncVia("OnNotCharged");
			}


			// Fires after whichever branch ran.
			SyncVia ("Sync");
		}
		#endregion
		
		
	}
}
