using System.Text.Json;
using System.Text.Json.Serialization;

// Turns a JSON node into a typed value (numbers may come as strings).
public static class JSONDeserializer
{
	public static T Deserialize<T> (AEJSON.JSONNode node)
	{
		return JsonSerializer.Deserialize<T> (node.ToString (), new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowReadingFromString });
	}
}
