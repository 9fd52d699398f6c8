using System;

namespace flowgraph
{
	// What an anchor carries: a sync (In/Out) or a value, and of which kind. The engine links anchors by name;
	// the kind is for the graph's editor.
	[Flags]
	public enum AnchorType
	{
		Default = 0,
		In = 1,
		Input = In,
		Out = 2,
		Output = Out,
		Sync = 4,
		Value = 8,
		Object = 16,
		String = 32,
		Int = 64,
		DataInObject = Value | Object,
	}
}
