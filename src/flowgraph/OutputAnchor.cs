/*
 * Node's constructor builds one from each FlowgraphOutput attribute: its name and kind.
 */
using System;

namespace flowgraph
{
	[Serializable]
	public class OutputAnchor
	{
		public string title;
		public AnchorType type;

		public OutputAnchor (string title, AnchorType type)
		{
			this.title = title;
			this.type = type;
		}
	}
}
