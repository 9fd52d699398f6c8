namespace AEJSON
{
	// The game's own SimpleJSON copy: each node hands on to a SimpleJSON node.
	public class JSONNode
	{
		internal SimpleJSON.JSONNode node;

		internal JSONNode (SimpleJSON.JSONNode node)
		{
			this.node = node;
		}

		public static JSONNode Parse (string aJSON)
		{
			return JSON.Parse (aJSON);
		}

		public virtual JSONNode this [string aKey] {
			get { return Wrap (node [aKey]); }
		}

		public virtual JSONArray AsArray {
			get { return this as JSONArray; }
		}

		public override string ToString ()
		{
			return node.ToString ();
		}

		internal static JSONNode Wrap (SimpleJSON.JSONNode node)
		{
			return node is SimpleJSON.JSONArray ? new JSONArray (node) : new JSONNode (node);
		}
	}
}
