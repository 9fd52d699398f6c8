/*
 * Flowgraph node that sends a PvPBattle request built from the invaderPlayerId and targetPlayerId
 * inputs. Completion is judged from the request object rather than from the callback's output
 * argument. If the node is still running when the reply arrives, it ends and fires OnFinished when
 * the status is Finished, otherwise OnFailed.
 */
using System.Collections.Generic;
using UnityEngine;
using AE;
using UnityEngine.Assertions;
using Saga.Database.Entities;
using Saga.Common;
using Saga.Localization;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync")]
    [FlowgraphInput("invaderPlayerId")]
    [FlowgraphInput("targetPlayerId")]
    [FlowgraphOutput("battleInfo")]
    [FlowgraphOutput("OnFinished")]
    [FlowgraphOutput("OnFailed")]
    public class RequestPvPBattle : Node
    {
        public RequestPvPBattle() { }

        public void Sync()
        {
            start();
        }
        public override void start()
        {
            base.start();
            SagaRequest request = new SagaRequest(new List<RequestMode> { RequestMode.PvPBattle }, new Dictionary<InputParam, object> {
                { InputParam.InvaderPlayerId, getInputValue("invaderPlayerId") },
                { InputParam.TargetPlayerId, getInputValue("targetPlayerId") } }, SagaRequest.Options.None);
            SagaRequestHandler.Instance.Send(request, output => OnRequestFinished(request));
        }

        void OnRequestFinished(SagaRequest request)
        {
            // A reply that arrives after the node has stopped fires no output.
            if (this.isRunning)
            {
                this.end();

                if (request.status != SagaRequest.Status.Finished)
                    this.SyncVia("OnFailed");
                else
                {
                    this.SyncVia("OnFinished");
                }
            }
        }
    }
}
