/*
 * Turns music and sound effects back on according to the music and sfx flags, passing R.Music and
 * R.Sfx rather than true, then fires Sync.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.music{
	using Saga.Common;
	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class UnMuteMusic: Node{
		public bool music = true;
		public bool sfx = true;
		
		public UnMuteMusic() {
		}
		
		public void Sync(){
			
			if (this.music){
				BackgroundMusic.EnableMusic(R.Music);
			}

			if (sfx){
				BackgroundMusic.EnableSfx(R.Sfx);
			}
			
			SyncVia("Sync");
		}
	}
}
