using Saga.Security;

namespace AE
{
	// The game data of the player who logged in.
	public static class PlayerData
	{
		// what the status bar shows
		public static class StatusBarInfo
		{
			public static SafeInt level;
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
	}
}
