/*
 * Flow-graph node named "Shuffle pack" that Sync starts. Its two private completion handlers both
 * end the node and leave through the same OnFinished output.
 */
using Saga.Common;
using Saga.Database.Entities;
using Saga.Database.Entities.Enums;
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput ("Sync")]
	[FlowgraphOutput ("OnFinished", AnchorType.Out)]
	[FlowgraphNode ("Shuffle pack")]
	public class ShufflePack : Node
	{

		#region Public
		public void Sync ()
		{
			start ();	
		}
		#endregion

		#region Nody

		void OnFinished ()
		{
			end ();
			SyncVia ("OnFinished");
		}

		/// <summary>
		/// Downstream nodes see the same OnFinished on failure as on success.
		/// </summary>
		void OnFailed ()
		{
			end ();
			SyncVia ("OnFinished");
		}

		public override float GetProgress ()
		{
			return float.NegativeInfinity;
		}

		#endregion
	}
}
