/*
 * Stops the music of the battle's current UI pack when the controller, its pack selector and the
 * current pack all exist, then passes control on through Sync.
 */
using Saga.Database.Entities;
using Saga.Database.Entities.Enums;
using UnityEngine;
using 	Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput ("Sync")]
	[FlowgraphOutput ("Sync")]
	public class StopPackMusic : Node
	{
		#region Public
		public void Sync ()
		{
			if (BattleController.Instance && BattleController.Instance.packSelector && BattleController.Instance.packSelector.currentUIPack)
			{
				UIPack pack = BattleController.Instance.packSelector.currentUIPack;
				pack.stopMusic();
			}
			
			// Reached whether or not a pack was found.
			SyncVia ("Sync");
		}
		#endregion


	}
}
