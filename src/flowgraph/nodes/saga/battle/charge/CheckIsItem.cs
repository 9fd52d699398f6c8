/*
 * Routes control by whether the battle controller has a selected item: OnItem if SelectedItem is
 * set, OnSkill otherwise. No Sync output follows.
 */
using System;
using Saga.Database.Entities;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]
	[FlowgraphInput ("Sync")]
	[FlowgraphOutput ("OnSkill", AnchorType.Out)]
	[FlowgraphOutput ("OnItem", AnchorType.Out)]
	public class CheckIsItem : Node
	{
		#region Public
		public void Sync ()
		{
			if(BattleController.Instance.SelectedItem!=null) {
				SyncVia ("OnItem");
			}else{
				SyncVia ("OnSkill");
			}

			
		}
		#endregion


	}
}
