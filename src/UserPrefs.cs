using System.Globalization;
using System.Text.Json;
using UnityEngine;

// The user preferences, kept in the engine's PlayerPrefs under the names of their keys.
public static class UserPrefs
{
	// what belongs to the account (the server sends it back on login); the rest belongs to the device
	static readonly UserPrefsKey[] accountKeys = { UserPrefsKey.PveBattleAfterMapChange };

	public static bool HasKey (UserPrefsKey key)
	{
		return PlayerPrefs.HasKey (key.ToString ());
	}

	public static void RemoveKey (UserPrefsKey key)
	{
		PlayerPrefs.DeleteKey (key.ToString ());
	}

	public static int GetIntByKey (UserPrefsKey key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt (key.ToString (), defaultValue);
	}

	public static void SetIntWithKey (UserPrefsKey key, int value)
	{
		PlayerPrefs.SetInt (key.ToString (), value);
	}

	public static long GetLongByKey (UserPrefsKey key)
	{
		long value;
		long.TryParse (GetStringByKey (key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public static void SetLongWithKey (UserPrefsKey key, long value)
	{
		SetStringWithKey (key, value.ToString (CultureInfo.InvariantCulture));
	}

	public static string GetStringByKey (UserPrefsKey key)
	{
		return PlayerPrefs.GetString (key.ToString ());
	}

	public static void SetStringWithKey (UserPrefsKey key, string value)
	{
		PlayerPrefs.SetString (key.ToString (), value);
	}

	// Forgets the account's preferences (another account comes in); saves at once when asked.
	public static void rewind (bool save)
	{
		foreach (UserPrefsKey key in accountKeys) {
			RemoveKey (key);
		}
		if (save) {
			PlayerPrefs.Save ();
		}
	}

	// Takes the account's preferences the server kept (a JSON object: key name -> value) and saves them.
	public static void DeserializeAndSave (string data)
	{
		if (string.IsNullOrEmpty (data)) {
			return;
		}
		using (JsonDocument json = JsonDocument.Parse (data)) {
			foreach (JsonProperty property in json.RootElement.EnumerateObject ()) {
				JsonElement value = property.Value;
				int number;
				if (value.ValueKind == JsonValueKind.Number && value.TryGetInt32 (out number)) {
					PlayerPrefs.SetInt (property.Name, number);
				} else if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False) {
					PlayerPrefs.SetInt (property.Name, value.GetBoolean () ? 1 : 0);
				} else {
					PlayerPrefs.SetString (property.Name, value.ValueKind == JsonValueKind.String ? value.GetString () : value.GetRawText ());
				}
			}
		}
		PlayerPrefs.Save ();
	}
}
