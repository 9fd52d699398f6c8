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

		// The next request also asks for the player's inventory.
		public static void AppendRequestInventory ()
		{
			UnifiedRequest.Instance.AppendRequest (RequestMode.Inventory).AppendInputField (InputParam.PlayerId, (string)PlayerInfo.sharedInstance.playerId);
		}

		// The next request also revives the player's units.
		public static void AppendRequestReviveUnits ()
		{
			UnifiedRequest.Instance.AppendRequest (RequestMode.ReviveUnits).AppendInputField (InputParam.PlayerId, (string)PlayerInfo.sharedInstance.playerId);
		}

		// What the status bar shows of the player.
		public static class StatusBarInfo
		{
			public static Saga.Security.SafeInt level;
			public static Saga.Security.SafeInt gems;
		}
	}
}
