/*
 * Waits for an invade push from the matchmaking dialog and fires OnInvade with the invader and
 * target names set on invaderId and targetId. start subscribes to the dialog's event, and the
 * handler ends the node and reports the names. end, which Stop also calls, unsubscribes.
 */
using Saga.Common;
using System;


namespace flowgraph.nodes.saga.battle.events{

	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphInput("Stop", AnchorType.Default)]
	[FlowgraphOutput("invaderId", AnchorType.String)]
	[FlowgraphOutput("targetId", AnchorType.String)]
	[FlowgraphOutput("OnInvade", AnchorType.Sync)]
    [System.Serializable]
	public class OnEventInvade: Node{
		
		public OnEventInvade() {
		}

		public void Sync(){
			start();
		}
		
		public void Stop(){
			end();
		}

        public override void start()
        {
            UnityEngine.Debug.LogError("OnEventInvade START");
            UIPanelMatchmaking panelMatchMaking = PanelManager.findAllDialogs("popUpMatchMaking") as UIPanelMatchmaking;

            // Without the dialog nothing is subscribed and base.start is not called, so the node
            // does not start.
            if (panelMatchMaking)
            {
                UnityEngine.Debug.LogError("OnEventInvade PANEL");
                panelMatchMaking.OnPushedInvadeEvent += OnPushedInvade;
                base.start();
            }
        }
		
		void OnPushedInvade(string invaderUserName, string targetUserName)
		{	
			// Ending first removes the handler, so a downstream node that restarts this one keeps
			// its new subscription.
			end();
            UnityEngine.Debug.LogError("OnPushedInvade " + invaderUserName + " " + targetUserName);
			setValue("invaderId", invaderUserName);
			setValue("targetId", targetUserName);
			SyncVia ("OnInvade");
		}
		
		public override void end()
		{
			UIPanelMatchmaking panelMatchMaking = PanelManager.findAllDialogs("popUpMatchMaking") as UIPanelMatchmaking;
			
			if (panelMatchMaking)
			{
				panelMatchMaking.OnPushedInvadeEvent -= OnPushedInvade;
			}
			
			base.end();
		}
	}
}
