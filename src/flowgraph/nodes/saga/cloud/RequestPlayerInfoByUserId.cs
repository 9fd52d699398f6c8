/*
 * Flowgraph node that fetches a player's record from the server using the userId input. Sync
 * starts a PlayerInfoByUserId request, and the completion callback ignores its output argument and
 * reads the request object itself. If the node is still running, it ends and fires OnFailed unless
 * the status is Finished. On Finished it publishes the player's id as a string and the player's
 * level, then fires OnFinished.
 */
using System.Collections.Generic;
using UnityEngine;
using AE;
using Saga.Database.Entities;
using Saga.Common;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync")]
    [FlowgraphOutput("playerId")]
    [FlowgraphOutput("playerAvatarUrl")]
    [FlowgraphOutput("playerLevel")]
    [FlowgraphOutput("OnFinished")]
    [FlowgraphOutput("OnFailed")]
    [FlowgraphInput("userId")]
    public class RequestPlayerInfoByUserId : Node
    {
        public RequestPlayerInfoByUserId() 
		{}

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            SagaRequest request = new SagaRequest(new List<RequestMode> { RequestMode.PlayerInfoByUserId }, new Dictionary<InputParam, object> {
                { InputParam.UserId, getInputValue("userId") } }, SagaRequest.Options.None);
            SagaRequestHandler.Instance.Send(request, output => OnRequestFinished(request));
        }

        void OnRequestFinished(SagaRequest request)
        {
            if (isRunning)
            {
                end();

                // Any status other than Finished counts as a failure.
                if (request.status != SagaRequest.Status.Finished)
                    SyncVia("OnFailed");
                else
                {
                    Saga.Database.Entities.Player player = request.output.Player;

                    setValue("playerId", player.Id.ToString());
                    setValue("playerAvatarUrl", "http://google.images.com");
                    setValue("playerLevel", player.Level);

                    SyncVia("OnFinished");
                }
            }
        }
    }
}
