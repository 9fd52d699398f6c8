using System.Collections.Generic;
using flowgraph;
using UnityEngine;

// A scene run by its Graph: init syncs the nodes whose Sync input has no link; each frame the running nodes update.
public class FlowgraphScene : IScene
{
	public Graph graph;

	public override void init ()
	{
		base.init ();
		foreach (Node node in graph.nodes.ToArray ()) {
			if (node.inputs.Exists (a => a.title == "Sync") && !graph.links.Exists (l => l.toNode == node && l.input == "Sync")) {
				node.receive ("Sync");
			}
		}
	}

	public override void update ()
	{
		base.update ();
		foreach (Node node in graph.nodes.FindAll (n => n.isRunning)) {
			node.update (Time.deltaTime);
		}
	}
}
