/*
 * Hides the loading screen and re-enables 2D input and the UI event system before firing Sync, so
 * the next node runs with input live.
 */
namespace flowgraph.nodes.saga.scene{
	
	using Saga.Common;

	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class HideLoader: Node{
		
		public HideLoader() {
		}
		
		public void Sync(){
			LoadingScreen.Instance.Hide();
			Input2D.Instance.enabled = true;
			EventSystemHelper.Instance.eventSystem.enabled = true;
			SyncVia ("Sync");
		}
	}
}
