using System;

namespace flowgraph
{
	// The title a node shows in the graph (its class name when it has none).
	[AttributeUsage (AttributeTargets.Class)]
	public class FlowgraphNodeAttribute : Attribute
	{
		public string title;

		public FlowgraphNodeAttribute (string title)
		{
			this.title = title;
		}
	}
}
