/*
 * Parses through SimpleJSON and wraps the result.
 */
namespace AEJSON
{
	public static class JSON
	{
		public static JSONNode Parse (string aJSON)
		{
			return JSONNode.Wrap (SimpleJSON.JSON.Parse (aJSON));
		}
	}
}
