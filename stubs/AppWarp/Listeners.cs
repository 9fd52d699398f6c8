// Stand-in for the AppWarp SDK: the listener interfaces a WarpClient delivers results and notifications to.
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client.events;

namespace com.shephertz.app42.gaming.multiplayer.client.listener
{
	public interface ConnectionRequestListener
	{
		void onConnectDone(ConnectEvent eventObj);
		void onDisconnectDone(ConnectEvent eventObj);
		void onInitUDPDone(byte resultCode);
	}

	public interface RoomRequestListener
	{
		void onSubscribeRoomDone(RoomEvent eventObj);
		void onUnSubscribeRoomDone(RoomEvent eventObj);
		void onJoinRoomDone(RoomEvent eventObj);
		void onLeaveRoomDone(RoomEvent eventObj);
		void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj);
		void onSetCustomRoomDataDone(LiveRoomInfoEvent eventObj);
		void onUpdatePropertyDone(LiveRoomInfoEvent liveRoomInfoEvent);
		void onLockPropertiesDone(byte result);
		void onUnlockPropertiesDone(byte result);
	}

	public interface NotifyListener
	{
		void onRoomCreated(RoomData eventObj);
		void onRoomDestroyed(RoomData eventObj);
		void onUserLeftRoom(RoomData eventObj, string username);
		void onUserJoinedRoom(RoomData eventObj, string username);
		void onUserLeftLobby(LobbyData eventObj, string username);
		void onUserJoinedLobby(LobbyData eventObj, string username);
		void onChatReceived(ChatEvent eventObj);
		void onUpdatePeersReceived(UpdateEvent eventObj);
		void onUserChangeRoomProperty(RoomData roomData, string sender, Dictionary<string, object> properties, Dictionary<string, string> lockedPropertiesTable);
		void onPrivateChatReceived(string sender, string message);
		void onMoveCompleted(MoveEvent moveEvent);
		void onUserPaused(string locid, bool isLobby, string username);
		void onUserResumed(string locid, bool isLobby, string username);
		void onGameStarted(string sender, string roomId, string nextTurn);
		void onGameStopped(string sender, string roomId);
		void onPrivateUpdateReceived(string sender, byte[] update, bool fromUdp);
		void onNextTurnRequest(string lastTurn);
	}

	public interface ZoneRequestListener
	{
		void onDeleteRoomDone(RoomEvent eventObj);
		void onGetAllRoomsDone(AllRoomsEvent eventObj);
		void onCreateRoomDone(RoomEvent eventObj);
		void onGetOnlineUsersDone(AllUsersEvent eventObj);
		void onGetLiveUserInfoDone(LiveUserInfoEvent eventObj);
		void onSetCustomUserDataDone(LiveUserInfoEvent eventObj);
		void onGetMatchedRoomsDone(MatchedRoomsEvent matchedRoomsEvent);
	}
}
