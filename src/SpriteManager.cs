/*
 * Each manager puts itself in a static table under its object's name when it wakes, so lookups
 * find only managers that are already awake, and a later manager with the same name replaces the
 * earlier one. Entries are never removed, so findSpriteInAll uses Unity's null check to skip
 * managers that have been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

// A named set of sprites (named after its object: "consumables", "skills", "tiers" ...); a sprite's mask is "<name>_a".
public class SpriteManager : MonoBehaviour
{
	static Dictionary<string, SpriteManager> managers = new Dictionary<string, SpriteManager> ();

	public Sprite[] sprites = new Sprite[0];

	public static SpriteManager Consumables {
		get { return findManagerByName ("consumables"); }
	}

	void Awake ()
	{
		managers [name] = this;
	}

	public static SpriteManager findManagerByName (string name)
	{
		SpriteManager manager;
		managers.TryGetValue (name, out manager);
		return manager;
	}

	public static SpriteManager findManagerByNameOrAdd (string name)
	{
		SpriteManager manager = findManagerByName (name);
		// AddComponent runs the new object's Awake at once, which registers it, so the next lookup
		// finds it; it starts with no sprites.
		if (!manager) {
			manager = new GameObject (name).AddComponent<SpriteManager> ();
		}
		return manager;
	}

	public static Sprite findSpriteInAll (string name)
	{
		foreach (SpriteManager manager in managers.Values) {
			Sprite sprite = manager ? manager.findSpriteByName (name) : null;
			if (sprite) {
				return sprite;
			}
		}
		return null;
	}

	public Sprite findSpriteByName (string name)
	{
		return System.Array.Find (sprites, s => s.name == name);
	}

	public void findSpriteAndMaskByName (string name, out Sprite sprite, out Sprite mask)
	{
		sprite = findSpriteByName (name);
		mask = findSpriteByName (name + "_a");
	}
}
