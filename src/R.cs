// The game's global switches.
public static class R
{
	public static bool Music = true;
	public static bool Sfx = true;
	public static bool InputEnabled = true;
	public static long timeMilisSinceEnterLoginScene;

	// how the player logged in on this device; kept in the preferences, where the login scene reads it back
	public static LoginMode LoggedIn {
		get { return (LoginMode)UserPrefs.GetIntByKey (UserPrefsKey.LoggedIn); }
		set { UserPrefs.SetIntWithKey (UserPrefsKey.LoggedIn, (int)value); }
	}

	// Where a scene that leads to the login scene goes instead: once the player has logged in, straight to the map.
	public static void ExitLoginScene (out string sceneName, out object sceneData)
	{
		sceneName = LoggedIn != LoginMode.Loading ? "Map" : null;
		sceneData = null;
	}
}
