using System;

namespace flowgraph
{
	// An output anchor of a node: SyncVia(name) syncs what it links to; setValue(name, ...) gives its value.
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class FlowgraphOutputAttribute : Attribute
	{
		public string name;
		public AnchorType type;

		public FlowgraphOutputAttribute (string name, AnchorType type = AnchorType.Default)
		{
			this.name = name;
			this.type = type;
		}
	}
}
