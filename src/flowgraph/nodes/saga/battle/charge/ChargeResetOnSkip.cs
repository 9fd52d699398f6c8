/*
 * Clears the charged state, passing false, on each living hero slot that is currently charged,
 * then continues through Sync.
 */
using UnityEngine;
using Saga.Common;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]

	[FlowgraphOutput ("Sync")]
	[FlowgraphInput ("Sync")]
	public class ChargeResetOnSkip : Node
	{
		#region Public
		public void Sync ()
		{
			BattleSlots playerSlots=BattleController.Instance.AllSlots.AllNotEmpty().Alive().WithFraction(Fractions.Heroes);

			foreach (var slot in playerSlots)
			{
				// Heroes that are not charged are left untouched.
				if(slot.IsCharged)

				{
					slot.resetChargedState(false);
				}
			}
			SyncVia ("Sync");
		}
		#endregion
	}
}
