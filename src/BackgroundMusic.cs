// Turns the game's music and sound effects on and off, on whichever sound managers the scene has.
public static class BackgroundMusic
{
	public static void EnableMusic (bool enable)
	{
		if (SoundManager.sharedManager) {
			SoundManager.sharedManager.music.source.mute = !enable;
		}
		if (AESoundManager.Instance) {
			AESoundManager.Instance.source.mute = !enable;
		}
	}

	public static void EnableSfx (bool enable)
	{
		if (SoundManager.sharedManager) {
			SoundManager.sharedManager.sfx.enabled = enable;
		}
	}
}
