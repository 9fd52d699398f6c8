/*
 * Flowgraph node that requests a wave from the server, identified by the player, quest, encounter,
 * floor index and wave index inputs. Each input is read when start runs and is passed as-is in the
 * request's parameter dictionary. If the node is still running when the reply arrives, it ends and
 * fires OnFinished for a Finished status, or OnFailed for any other status.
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
            SagaRequest request = new SagaRequest(new List<RequestMode> { RequestMode.Wave }, new Dictionary<InputParam, object> {
                { InputParam.PlayerId, getInputValue("playerId") },
                { InputParam.QuestId, getInputValue("questId") },
                { InputParam.EncounterId, getInputValue("encounterId") },
                { InputParam.FloorIndex, getInputValue("floorIndex") },
                { InputParam.WaveIndex, getInputValue("waveIndex") } }, SagaRequest.Options.None);
            SagaRequestHandler.Instance.Send(request, output => OnRequestFinished(request));
        }

        void OnRequestFinished(SagaRequest request)
        {
            // Replies that arrive after the node has stopped are ignored.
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
