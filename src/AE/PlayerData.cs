namespace AE
{
	// The game data of the player who logged in.
	public static class PlayerData
	{
		public static string playerId;

		// Starts the data of the player who just logged in.
		public static void Init ()
		{
			playerId = PlayerInfo.sharedInstance.playerId;
		}
	}
}
