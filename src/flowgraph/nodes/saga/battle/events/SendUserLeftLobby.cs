/*
 * Removes the player named by the userName input from the matchmaking dialog, or logs an error
 * when the dialog is absent; Sync fires in both cases.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.events{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("userName", AnchorType.String)]
	[System.Serializable]
	public class SendUserLeftLobby : Node{
		
		public SendUserLeftLobby() {
		}
		
		
		public void Sync(){

			UIPanelMatchmaking panelMatchMaking = PanelManager.findAllDialogs("popUpMatchMaking") as UIPanelMatchmaking;
			
			if (panelMatchMaking)
			{
				// A missing userName input is passed on as null.
				string user = getInputString("userName", null);
				panelMatchMaking.OnPlayerDisappeared(user);
				
				GameConsole.LogWarning("A player disconnected!");
			}
			else
			{
				GameConsole.LogError(
					"Panel not found"
					);
			}
			
			SyncVia("Sync");
		}
	}
}
