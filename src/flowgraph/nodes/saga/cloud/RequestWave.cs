using UnityEngine;
using Saga.Database.Entities;
using Saga.Common;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync")]
    [FlowgraphInput("playerId")]
    [FlowgraphInput("questId")]
    [FlowgraphInput("encounterId")]
    [FlowgraphInput("floorIndex")]
    [FlowgraphInput("waveIndex")]
    [FlowgraphOutput("monsters")]
    [FlowgraphOutput("isBoss")]
    [FlowgraphOutput("isLast")]
    [FlowgraphOutput("OnFinished")]
    [FlowgraphOutput("OnFailed")]
    public class RequestWave : Node
    {
        public RequestWave() { }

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
            if (isRunning)
            {
                end();

                if (request.status != SagaRequest.Status.Finished)
                    SyncVia("OnFailed");
                else
                    SyncVia("OnFinished");
            }
        }
    }
}
