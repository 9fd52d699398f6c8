/*
 * Hands the living, non-empty monster slots to TempChargeBar's resetActualChargeCount, then
 * continues through Sync.
 */
using Saga.Common;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]
	[FlowgraphOutput ("Sync")]
	[FlowgraphInput ("Sync")]
	public class ResetChargeForMonsters : Node
	{
		#region Public
		public void Sync ()
		{
			BattleSlots monsterSlots=BattleController.Instance.AllSlots.AllNotEmpty().Alive().WithFraction(Fractions.Monsters);
			TempChargeBar.instance.resetActualChargeCount(monsterSlots);
			SyncVia ("Sync");
		}
		#endregion
	}
}
