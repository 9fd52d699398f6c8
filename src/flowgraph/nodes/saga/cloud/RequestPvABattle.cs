/*
 * Flowgraph node that sends a PvABattle request for the playerId input. If the node is still
 * running when the reply comes, it ends and fires OnFinished when the status is Finished, or
 * OnFailed otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using AE;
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
			SagaRequest request = new SagaRequest(new List<RequestMode> { RequestMode.PvABattle }, new Dictionary<InputParam, object> {
				{ InputParam.PlayerId, getInputValue("playerId") } }, SagaRequest.Options.None);
			SagaRequestHandler.Instance.Send(request, output => OnRequestFinished(request));
		}

		void OnRequestFinished(SagaRequest request)
		{
			// A reply arriving after the node has stopped is dropped.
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
