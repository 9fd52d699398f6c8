using System;

namespace flowgraph
{
	// An input anchor of a node: a sync input invokes the node's public method of that name.
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class FlowgraphInputAttribute : Attribute
	{
		public string name;
		public AnchorType type;

		public FlowgraphInputAttribute (string name, AnchorType type = AnchorType.Default)
		{
			this.name = name;
			this.type = type;
		}
	}
}
