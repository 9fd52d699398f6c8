/*
 * Flowgraph node whose Sync fires OnFailed at once, sending no request and setting neither userId
 * nor userName.
 */
using UnityEngine;
using AE;
using AE.Input;

namespace flowgraph.nodes.saga.cloud
{
	[FlowgraphInput("Sync")]
	[FlowgraphInput("userName")]
	[FlowgraphOutput("OnFinished")]
	[FlowgraphOutput("userId")]
	[FlowgraphOutput("userName")]
	[FlowgraphOutput("OnFailed")]
	public class RequestUser : Node
	{
		public RequestUser()
		{}

		public void Sync()
		{
            SyncVia("OnFailed");
		}
	}
}
