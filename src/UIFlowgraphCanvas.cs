/*
 * Displays a flowgraph Graph by clearing the node spawner, sizing it to the graph's canvas size
 * and spawning one UIFlowgraphNode per graph node. A graph set in the inspector loads on Start.
 */
using flowgraph;
using UnityEngine;
using UnityEngine.UI;

public class UIFlowgraphCanvas : MonoBehaviour {
		   public UISpawner spawnerNodes;
		public Graph SelectedGraph;

            public void loadGraph (Graph graph) {

				SelectedGraph = graph;
				spawnerNodes.clear ();
				
				spawnerNodes.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, graph.canvasSize.x);
				spawnerNodes.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, graph.canvasSize.y);

				foreach (Node node in graph.nodes) {
					UIFlowgraphNode uinode = spawnerNodes.spawn<UIFlowgraphNode>();
					uinode.initWithNode(node);
				}
			}
            
			void Start () {
				if (SelectedGraph) {
					loadGraph(SelectedGraph);
				}
			}
        }
