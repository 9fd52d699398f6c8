using UnityEngine;
using Saga.Database.Entities;
using Saga.Common;

namespace flowgraph.nodes.saga.cloud
{
	[FlowgraphInput("Sync")]
	[FlowgraphInput("playerId")]
	[FlowgraphOutput("battleInfo")]
	[FlowgraphOutput("OnFinished")]
	[FlowgraphOutput("OnFailed")]
	public class RequestPvABattle : Node
	{
		public RequestPvABattle() { }

		public void Sync()
		{
			start();
		}
		public override void start()
		{
			base.start();
		}

		void OnRequestFinished(SagaRequest request)
		{
			if (this.isRunning)
			{
				this.end();
				
                if (request.status != SagaRequest.Status.Finished)
					this.SyncVia("OnFailed");
				else
					this.SyncVia("OnFinished");
			}
		}
	}
}
