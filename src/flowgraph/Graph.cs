using System;
using System.Collections.Generic;
using UnityEngine;

namespace flowgraph
{
	// A flowgraph asset: its nodes and the links from a node's output to a node's input. A FlowgraphScene runs it.
	public class Graph : ScriptableObject
	{
		[Serializable]
		public class Link
		{
			public Node fromNode;
			public string output;
			public Node toNode;
			public string input;
		}

		public Vector2 canvasSize;
		public List<Node> nodes = new List<Node> ();
		public List<Link> links = new List<Link> ();

		public T add<T> (T node) where T : Node
		{
			node.graph = this;
			nodes.Add (node);
			return node;
		}

		public void link (Node fromNode, string output, Node toNode, string input)
		{
			links.Add (new Link { fromNode = fromNode, output = output, toNode = toNode, input = input });
		}
	}
}
