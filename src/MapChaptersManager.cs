using UnityEngine;

// The player's progress through the map's chapters, kept in the preferences (the server sends it back on login).
public class MapChaptersManager
{
	static MapChaptersManager instance;

	public static MapChaptersManager Instance {
		get {
			if (instance == null) {
				instance = new MapChaptersManager ();
			}
			return instance;
		}
	}

	public object Data {
		get { return PlayerPrefs.GetString ("MapChapters"); }
	}
}
