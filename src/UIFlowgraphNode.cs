/*
 * Positions and sizes one spawned UI node from its graph Node and spawns a titled anchor entry for
 * each input and output.
 */
using flowgraph;
using UnityEngine;
using UnityEngine.UI;

public class UIFlowgraphNode : MonoBehaviour {
	
	public Text textTitle;
	public UISpawner spawnerInputs, spawnerOutputs;
	Node node;
	
	public void initWithNode (Node anode) {
		node = anode;
		RectTransform rt = this.GetComponent<RectTransform> ();
		// Y is negated, so a graph y of 100 places the node 100 units below its anchor.
		rt.anchoredPosition=new Vector2(node.position.x,-node.position.y);
		rt.sizeDelta = node.size;
		
		textTitle.text = node.Title;
		
		spawnerInputs.clear ();
		
		foreach (InputAnchor  anchor in node.inputs) {
			UIFlowgraphAnchor uianchor = spawnerInputs.spawn<UIFlowgraphAnchor>();
			uianchor.textTitle.text = anchor.title;
		}
		
		spawnerOutputs.clear ();
		
		foreach (OutputAnchor anchor in node.outputs) {
			UIFlowgraphAnchor uianchor = spawnerOutputs.spawn<UIFlowgraphAnchor>();
			uianchor.textTitle.text = anchor.title;
		}
	}
}
