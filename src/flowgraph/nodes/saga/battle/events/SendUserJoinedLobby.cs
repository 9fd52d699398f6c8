/*
 * Adds a player to the matchmaking dialog from the playerId, userName, playerAvatarUrl and
 * playerLevel inputs. It then fires Sync whether or not the dialog was found.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.battle.events{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphInput("playerId", AnchorType.String)]
    [FlowgraphInput("playerAvatarUrl", AnchorType.String)]
    [FlowgraphInput("userName", AnchorType.String)]
    [FlowgraphInput("playerLevel", AnchorType.Int)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SendUserJoinedLobby : Node{
		
		public SendUserJoinedLobby() {
		}
		
		
		public void Sync(){
			UIPanelMatchmaking panelMatchMaking = PanelManager.findAllDialogs("popUpMatchMaking") as UIPanelMatchmaking;

			if (panelMatchMaking)
			{
                // Missing string inputs arrive as null and a missing level as 0; they are read
                // only when the dialog exists.
                string userName = getInputString("userName", null);
                string playerId = getInputString("playerId", null);
                string playerAvatarUrl = getInputString("playerAvatarUrl", null);

                int level = getInputInt("playerLevel", 0);

                panelMatchMaking.OnPlayerAppeared(playerId, userName, playerAvatarUrl, level);
				
				GameConsole.LogWarning("A player connected!");
			}
			else
			{
				// With no dialog, the player is not added and only an error is logged.
				GameConsole.LogError(
					"Panel not found"
					);
			}
			
			SyncVia("Sync");
		}
	}
}
