/*
 * Turns off music, sound effects or both, as the music and sfx flags choose, then fires Sync; a
 * flag left false leaves that channel as it is.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.music{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class MuteMusic: Node{
		public bool music = true;
		public bool sfx = true;
		
		public MuteMusic() {
		}
		
		public void Sync(){
			
			if (this.music){
				BackgroundMusic.EnableMusic(false);
			}

			if (this.sfx){
				BackgroundMusic.EnableSfx(false);
			}
			
			SyncVia("Sync");
		}
	}
}
