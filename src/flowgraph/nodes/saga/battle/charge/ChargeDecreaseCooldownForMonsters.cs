/*
 * Lowers the shared monster charge bar by the number of living, non-empty monster slots. If that
 * charges any, TempChargeBar picks the next monster from those slots before the node branches.
 */
using Saga.Common;
using Saga.Common.Entity;
using Saga.Database.Args;
using Saga.Database.Entities;
using Saga.Database.Entities.Enums;
using System.Linq;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]
	
	[FlowgraphInput ("Sync")]
	
	[FlowgraphOutput ("Sync")]
	[FlowgraphOutput ("OnNotCharged", AnchorType.Out | AnchorType.Value)]
	[FlowgraphOutput ("OnCharged", AnchorType.Out | AnchorType.Value)]
	
	public class ChargeDecreaseCooldownForMonsters : Node
	{
		
		#region Public

		public void Sync ()
		{
			BattleSlots allMonsterSlots = BattleController.Instance.AllSlots.AllNotEmpty().Alive().WithFraction(Fractions.Monsters);

			// For example, three living monster slots pass 3, and the returned flag chooses the
			// branch.
			bool anyCharged=TempChargeBar.instance.decreaseChargeCooldown(allMonsterSlots.Count);

			if (anyCharged)
			{
				TempChargeBar.instance.chargeNextMonster(allMonsterSlots);
				SyncVia ("OnCharged");
			}
			else
			{
				SyncVia("OnNotCharged");
			}

			// Follows either branch output in every case.
			SyncVia ("Sync");
		}
		#endregion


	}
}
