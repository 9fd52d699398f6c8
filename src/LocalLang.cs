using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

// The game's texts by string id, in English, from Resources "strings"; an id without a text comes back as itself.
public static class LocalLang
{
	internal static Dictionary<string, string> texts;

	public static string findTextWithStringId (string id)
	{
		if (texts == null) {
			texts = JsonSerializer.Deserialize<Dictionary<string, string>> (Resources.Load<TextAsset> ("strings").text);
		}
		string text;
		return id != null && texts.TryGetValue (id, out text) ? text : id;
	}

	// An id made of ids joined by the separator (an item's name and its parts): each part is looked up.
	public static string findTextWithStringIdEx (string id, string separator)
	{
		string[] parts = id.Split (new[] { separator }, StringSplitOptions.None);
		for (int i = 0; i < parts.Length; i++) {
			parts [i] = findTextWithStringId (parts [i]);
		}
		return string.Join (separator, parts);
	}

	// A persistent action's description: its text with the action's power for {0}.
	public static string GetActionFormatedDescription (Saga.Database.Entities.PersistentAction action, string descriptionId)
	{
		return findTextWithStringId (descriptionId).Replace ("{0}", action.Power.ToString ());
	}
}
