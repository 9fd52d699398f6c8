// Stands in for SimpleJSON (the old JSONClass-era library): a small JSON tree, parsed and written through System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON {
	public class JSONNode {
		string data;

		public virtual JSONNode this [string aKey] { get { return null; } set { } }
		public string Value { get { return data; } set { data = value; } }
		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		public static implicit operator JSONNode (string s) {
			return new JSONNode { data = s };
		}

		// As in SimpleJSON, the empty node that a missing key reads as equals null.
		public static bool operator == (JSONNode a, object b) {
			if (b == null && (object)a != null && a.GetType() == typeof(JSONNode) && a.data == null) {
				return true;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator != (JSONNode a, object b) {
			return !(a == b);
		}

		public override bool Equals (object obj) {
			return this == obj;
		}

		public override int GetHashCode () {
			return base.GetHashCode();
		}

		public override string ToString () {
			JsonNode node = ToJsonNode();
			return node == null ? "null" : node.ToJsonString();
		}

		internal virtual JsonNode ToJsonNode () {
			return JsonValue.Create(data);
		}

		internal static JSONNode FromJsonNode (JsonNode node) {
			if (node is JsonObject) {
				JSONClass c = new JSONClass();
				foreach (KeyValuePair<string, JsonNode> kv in (JsonObject)node) {
					c[kv.Key] = FromJsonNode(kv.Value);
				}
				return c;
			}
			if (node is JsonArray) {
				JSONArray a = new JSONArray();
				foreach (JsonNode n in (JsonArray)node) {
					a.Add(FromJsonNode(n));
				}
				return a;
			}
			if (node == null) {
				return new JSONNode();
			}
			// strings keep their text; numbers and booleans keep their JSON spelling
			return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
		}
	}

	public class JSONClass : JSONNode {
		Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this [string aKey] {
			get {
				JSONNode node;
				dict.TryGetValue(aKey, out node);
				// A missing key reads as a new, detached node that equals null, and writing into
				// it changes nothing here; SimpleJSON instead returns a lazy creator that adds the
				// key to this object once it is assigned a value.
				return node ?? new JSONNode();
			}
			set { dict[aKey] = value; }
		}

		internal override JsonNode ToJsonNode () {
			JsonObject o = new JsonObject();
			foreach (KeyValuePair<string, JSONNode> kv in dict) {
				o[kv.Key] = kv.Value.ToJsonNode();
			}
			return o;
		}
	}

	public class JSONArray : JSONNode {
		List<JSONNode> list = new List<JSONNode>();

		public void Add (JSONNode aItem) {
			list.Add(aItem);
		}

		public List<JSONNode>.Enumerator GetEnumerator () {
			return list.GetEnumerator();
		}

		internal override JsonNode ToJsonNode () {
			JsonArray a = new JsonArray();
			foreach (JSONNode n in list) {
				a.Add(n.ToJsonNode());
			}
			return a;
		}
	}

	public static class JSON {
		public static JSONNode Parse (string aJSON) {
			return JSONNode.FromJsonNode(JsonNode.Parse(aJSON));
		}
	}
}
