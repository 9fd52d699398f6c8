using UnityEngine;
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
        }

        void OnRequestFinished(SagaRequest request)
        {
            if (isRunning)
            {
                end();

                if (request.status != SagaRequest.Status.Finished)
                    SyncVia("OnFailed");
                else
                {
                    Saga.Database.Entities.Player player = null;

                    setValue("playerId", player.Id.ToString());
                    setValue("playerAvatarUrl", "http://google.images.com");
                    setValue("playerLevel", player.Level);

                    SyncVia("OnFinished");
                }
            }
        }
    }
}
