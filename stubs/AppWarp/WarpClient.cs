// Stand-in for the AppWarp SDK: WarpClient, a client of one in-memory zone (the game's multiplayer server) shared by the process.
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client.command;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;

namespace com.shephertz.app42.gaming.multiplayer.client
{
	public class WarpClient
	{
		class Room
		{
			public RoomData data;
			public int maxUsers;
			public Dictionary<string, object> properties;
			public List<string> joined = new List<string>();
			public List<string> subscribed = new List<string>();
		}

		// The zone: connected users by name, and the rooms.
		static Dictionary<string, WarpClient> users = new Dictionary<string, WarpClient>();
		static List<Room> rooms = new List<Room>();
		static int lastRoomId;
		static WarpClient instance;

		string userName;
		List<System.Action> pending = new List<System.Action>();
		List<ConnectionRequestListener> connectionListeners = new List<ConnectionRequestListener>();
		List<RoomRequestListener> roomListeners = new List<RoomRequestListener>();
		List<NotifyListener> notifyListeners = new List<NotifyListener>();
		List<ZoneRequestListener> zoneListeners = new List<ZoneRequestListener>();

		// The process' own client comes from initialize/GetInstance; a test or host makes others (the opponent) with new WarpClient().
		public WarpClient()
		{
		}

		public static byte initialize(string apiKey, string secretKey)
		{
			if (string.IsNullOrEmpty(apiKey) || string.IsNullOrEmpty(secretKey))
				return WarpResponseResultCode.BAD_REQUEST;
			if (instance == null)
				instance = new WarpClient();
			return WarpResponseResultCode.SUCCESS;
		}

		public static WarpClient GetInstance()
		{
			return instance;
		}

		// Empties the zone and forgets the process' client (between tests).
		public static void ResetZone()
		{
			users.Clear();
			rooms.Clear();
			lastRoomId = 0;
			instance = null;
		}

		// Delivers the results and notifications queued for this client since the last Update.
		public void Update()
		{
			List<System.Action> due = pending;
			pending = new List<System.Action>();
			foreach (System.Action deliver in due)
				deliver();
		}

		public void AddConnectionRequestListener(ConnectionRequestListener listener) { connectionListeners.Add(listener); }
		public void AddRoomRequestListener(RoomRequestListener listener) { roomListeners.Add(listener); }
		public void AddNotificationListener(NotifyListener listener) { notifyListeners.Add(listener); }
		public void AddZoneRequestListener(ZoneRequestListener listener) { zoneListeners.Add(listener); }

		public void Connect(string userName)
		{
			byte result = WarpResponseResultCode.SUCCESS;
			if (string.IsNullOrEmpty(userName) || this.userName != null)
				result = WarpResponseResultCode.BAD_REQUEST;
			else if (users.ContainsKey(userName))
				result = WarpResponseResultCode.AUTH_ERROR;
			else
			{
				this.userName = userName;
				users[userName] = this;
				// Every other connected client gets this lobby notification, and Disconnect sends
				// the left-lobby one the same way, with no lobby subscription step; AppWarp sends
				// lobby notifications only to users who have called SubscribeLobby.
				foreach (WarpClient other in users.Values)
					if (other != this)
						other.post(other.notifyListeners, l => l.onUserJoinedLobby(new LobbyData(), userName));
			}
			ConnectEvent e = new ConnectEvent(result);
			post(connectionListeners, l => l.onConnectDone(e));
		}

		public void Disconnect()
		{
			byte result = WarpResponseResultCode.BAD_REQUEST;
			string name = userName;
			if (name != null)
			{
				result = WarpResponseResultCode.SUCCESS;
				Room room = joinedRoom();
				if (room != null)
					leave(room);
				foreach (Room r in rooms)
					r.subscribed.Remove(name);
				users.Remove(name);
				userName = null;
				foreach (WarpClient other in users.Values)
					other.post(other.notifyListeners, l => l.onUserLeftLobby(new LobbyData(), name));
			}
			ConnectEvent e = new ConnectEvent(result);
			post(connectionListeners, l => l.onDisconnectDone(e));
		}

		public void SubscribeRoom(string roomId)
		{
			Room room = find(roomId);
			byte result = check(room);
			if (result == WarpResponseResultCode.SUCCESS && !room.subscribed.Contains(userName))
				room.subscribed.Add(userName);
			RoomEvent e = new RoomEvent(result, dataOf(room, roomId));
			post(roomListeners, l => l.onSubscribeRoomDone(e));
		}

		public void UnsubscribeRoom(string roomId)
		{
			Room room = find(roomId);
			byte result = check(room);
			if (result == WarpResponseResultCode.SUCCESS)
				room.subscribed.Remove(userName);
			RoomEvent e = new RoomEvent(result, dataOf(room, roomId));
			post(roomListeners, l => l.onUnSubscribeRoomDone(e));
		}

		// A user is in one room at a time, and a room takes at most its maxUsers.
		public void JoinRoom(string roomId)
		{
			Room room = find(roomId);
			byte result = check(room);
			if (result == WarpResponseResultCode.SUCCESS && (joinedRoom() != null || room.joined.Count >= room.maxUsers))
				result = WarpResponseResultCode.BAD_REQUEST;
			if (result == WarpResponseResultCode.SUCCESS)
			{
				room.joined.Add(userName);
				string name = userName;
				notifyRoom(room, l => l.onUserJoinedRoom(room.data, name));
			}
			RoomEvent e = new RoomEvent(result, dataOf(room, roomId));
			post(roomListeners, l => l.onJoinRoomDone(e));
		}

		public void LeaveRoom(string roomId)
		{
			Room room = find(roomId);
			byte result = check(room);
			if (result == WarpResponseResultCode.SUCCESS && !room.joined.Contains(userName))
				result = WarpResponseResultCode.BAD_REQUEST;
			if (result == WarpResponseResultCode.SUCCESS)
				leave(room);
			RoomEvent e = new RoomEvent(result, dataOf(room, roomId));
			post(roomListeners, l => l.onLeaveRoomDone(e));
		}

		public void DeleteRoom(string roomId)
		{
			Room room = find(roomId);
			byte result = check(room);
			if (result == WarpResponseResultCode.SUCCESS)
				rooms.Remove(room);
			RoomEvent e = new RoomEvent(result, dataOf(room, roomId));
			post(zoneListeners, l => l.onDeleteRoomDone(e));
		}

		// The rooms whose count of joined users lies in [minUsers, maxUsers], in the order they were made.
		public void GetRoomsInRange(int minUsers, int maxUsers)
		{
			byte result = userName == null ? WarpResponseResultCode.BAD_REQUEST : WarpResponseResultCode.SUCCESS;
			List<RoomData> found = new List<RoomData>();
			if (result == WarpResponseResultCode.SUCCESS)
				foreach (Room room in rooms)
					if (room.joined.Count >= minUsers && room.joined.Count <= maxUsers)
						found.Add(room.data);
			MatchedRoomsEvent e = new MatchedRoomsEvent(result, found.ToArray());
			post(zoneListeners, l => l.onGetMatchedRoomsDone(e));
		}

		public void GetLiveRoomInfo(string roomId)
		{
			Room room = find(roomId);
			LiveRoomInfoEvent e = liveInfo(check(room), room, roomId);
			post(roomListeners, l => l.onGetLiveRoomInfoDone(e));
		}

		public void CreateRoom(string name, string owner, int maxUsers, Dictionary<string, object> tableProperties)
		{
			byte result = userName == null ? WarpResponseResultCode.BAD_REQUEST : WarpResponseResultCode.SUCCESS;
			Room room = null;
			if (result == WarpResponseResultCode.SUCCESS)
			{
				room = new Room();
				// Room ids come from one shared counter written as text, so the first room made
				// after ResetZone is "1" and the next "2"; AppWarp's server assigns its own ids,
				// so only the id carried in the event can be relied on.
				room.data = new RoomData((++lastRoomId).ToString(), name, owner);
				room.maxUsers = maxUsers;
				room.properties = tableProperties != null ? new Dictionary<string, object>(tableProperties) : new Dictionary<string, object>();
				rooms.Add(room);
			}
			RoomEvent e = new RoomEvent(result, dataOf(room, null));
			post(zoneListeners, l => l.onCreateRoomDone(e));
		}

		// Adds or overwrites the given properties, removes the listed ones; the room's other users get the whole new table.
		public void UpdateRoomProperties(string roomID, Dictionary<string, object> tableProperties, List<string> removeArray)
		{
			Room room = find(roomID);
			byte result = check(room);
			if (result == WarpResponseResultCode.SUCCESS)
			{
				if (tableProperties != null)
					foreach (KeyValuePair<string, object> pair in tableProperties)
						room.properties[pair.Key] = pair.Value;
				if (removeArray != null)
					foreach (string key in removeArray)
						room.properties.Remove(key);
				string sender = userName;
				Dictionary<string, object> properties = new Dictionary<string, object>(room.properties);
				notifyRoom(room, l => l.onUserChangeRoomProperty(room.data, sender, properties, new Dictionary<string, string>()));
			}
			LiveRoomInfoEvent e = liveInfo(result, room, roomID);
			post(roomListeners, l => l.onUpdatePropertyDone(e));
		}

		// Chat goes to the other subscribed users of the room this user is in.
		public void SendChat(string message)
		{
			Room room = joinedRoom();
			if (room != null)
			{
				ChatEvent e = new ChatEvent(message, userName);
				notifyRoom(room, l => l.onChatReceived(e));
			}
		}

		void post<T>(List<T> listeners, System.Action<T> call)
		{
			pending.Add(() => { foreach (T listener in listeners.ToArray()) call(listener); });
		}

		void notifyRoom(Room room, System.Action<NotifyListener> call)
		{
			foreach (string name in room.subscribed)
			{
				WarpClient other;
				if (name != userName && users.TryGetValue(name, out other))
					other.post(other.notifyListeners, call);
			}
		}

		void leave(Room room)
		{
			room.joined.Remove(userName);
			string name = userName;
			notifyRoom(room, l => l.onUserLeftRoom(room.data, name));
		}

		byte check(Room room)
		{
			if (userName == null)
				return WarpResponseResultCode.BAD_REQUEST;
			return room == null ? WarpResponseResultCode.RESOURCE_NOT_FOUND : WarpResponseResultCode.SUCCESS;
		}

		Room find(string roomId)
		{
			return rooms.Find(r => r.data.getId() == roomId);
		}

		Room joinedRoom()
		{
			return rooms.Find(r => r.joined.Contains(userName));
		}

		static RoomData dataOf(Room room, string roomId)
		{
			return room != null ? room.data : new RoomData(roomId, null, null);
		}

		static LiveRoomInfoEvent liveInfo(byte result, Room room, string roomId)
		{
			if (result != WarpResponseResultCode.SUCCESS)
				return new LiveRoomInfoEvent(result, dataOf(room, roomId), null, null);
			return new LiveRoomInfoEvent(result, room.data, room.joined.ToArray(), new Dictionary<string, object>(room.properties));
		}
	}
}
