/*
 * Syncs are pushed along links through SyncVia and receive, while values are pulled: a node stores
 * its outputs with setValue, and a linked node reads them through getInputValue by scanning the
 * graph's links. Both depend on graph, which Graph.add sets. A node not added to a graph sends
 * nothing and reads only defaults. The running flag and the values are not serialized.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace flowgraph
{
	// A node of a Graph. Its anchors come from its FlowgraphInput/FlowgraphOutput attributes; a sync reaching
	// an input invokes the node's public method named after it; a running node gets update(dt) each frame.
	[Serializable]
	public class Node
	{
		public string title;
		public Vector2 position;
		public Vector2 size;
		public List<InputAnchor> inputs = new List<InputAnchor> ();
		public List<OutputAnchor> outputs = new List<OutputAnchor> ();

		[NonSerialized] internal Graph graph;
		[NonSerialized] bool running;
		[NonSerialized] Dictionary<string, object> values = new Dictionary<string, object> ();

		public Node ()
		{
			FlowgraphNodeAttribute node = (FlowgraphNodeAttribute)Attribute.GetCustomAttribute (GetType (), typeof(FlowgraphNodeAttribute));
			title = node != null ? node.title : GetType ().Name;
			foreach (FlowgraphInputAttribute input in GetType ().GetCustomAttributes (typeof(FlowgraphInputAttribute), true)) {
				inputs.Add (new InputAnchor (input.name, input.type));
			}
			foreach (FlowgraphOutputAttribute output in GetType ().GetCustomAttributes (typeof(FlowgraphOutputAttribute), true)) {
				outputs.Add (new OutputAnchor (output.name, output.type));
			}
		}

		public virtual string Title { get { return title; } }

		public bool isRunning { get { return running; } }

		public virtual void start ()
		{
			running = true;
		}

		public virtual void end ()
		{
			running = false;
		}

		public virtual void update (float dt)
		{
		}

		public virtual float GetProgress ()
		{
			return running ? 0f : 1f;
		}

		/// <summary>Syncs every input linked to this output.</summary>
		public void SyncVia (string output)
		{
			if (graph == null) {
				return;
			}
			// FindAll copies the matching links first, so a receiving method that adds links does
			// not disturb this loop; an output with no link does nothing.
			foreach (Graph.Link link in graph.links.FindAll (l => l.fromNode == this && l.output == output)) {
				link.toNode.receive (link.input);
			}
		}

		internal void receive (string input)
		{
			// Only a public instance method with no parameters matches; any other name is logged
			// as an error and ignored.
			MethodInfo method = GetType ().GetMethod (input, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (method == null) {
				Debug.LogErrorFormat ("Flowgraph: node {0} has no method for its input {1}", Title, input);
				return;
			}
			// DoNotWrapExceptions lets an exception from the input's method reach the caller as
			// itself, not wrapped in a TargetInvocationException.
			method.Invoke (this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		public void setValue (string name, object value)
		{
			values [name] = value;
		}

		/// <summary>The value of the output linked to this input, else the default.</summary>
		public object getInputValue (string name, object defaultValue = null)
		{
			if (graph != null) {
				foreach (Graph.Link link in graph.links) {
					object value;
					// The first link into this input whose source has set that output wins; a link
					// whose source has not set it yet is skipped, so a later link can supply the
					// value.
					if (link.toNode == this && link.input == name && link.fromNode.values.TryGetValue (link.output, out value)) {
						return value;
					}
				}
			}
			return defaultValue;
		}

		public string getInputString (string name, string defaultValue = null)
		{
			object value = getInputValue (name);
			return value != null ? value.ToString () : defaultValue;
		}

		public int getInputInt (string name, int defaultValue)
		{
			object value = getInputValue (name);
			// A value of "12" gives 12, text that is not a number throws a FormatException, and an
			// unset or null value gives the default.
			return value != null ? Convert.ToInt32 (value) : defaultValue;
		}
	}
}
