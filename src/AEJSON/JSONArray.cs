/*
 * Marks a wrapped node whose SimpleJSON node is an array.
 */
namespace AEJSON
{
	public class JSONArray : JSONNode
	{
		internal JSONArray (SimpleJSON.JSONNode node) : base (node)
		{
		}
	}
}
