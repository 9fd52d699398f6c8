/*
 * Node's constructor builds one from each FlowgraphInput attribute: its name and kind.
 */
using System;

namespace flowgraph
{
	[Serializable]
	public class InputAnchor
	{
		public string title;
		public AnchorType type;

		public InputAnchor (string title, AnchorType type)
		{
			this.title = title;
			this.type = type;
		}
	}
}
