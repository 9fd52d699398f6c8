// Stand-in for the AppWarp SDK: the event objects handed to the listeners.
using System.Collections.Generic;

namespace com.shephertz.app42.gaming.multiplayer.client.events
{
	public class ConnectEvent
	{
		byte result;
		internal ConnectEvent(byte result) { this.result = result; }
		public byte getResult() { return result; }
	}

	public class RoomData
	{
		string id, name, owner;
		internal RoomData(string id, string name, string owner) { this.id = id; this.name = name; this.owner = owner; }
		public string getId() { return id; }
		public string getName() { return name; }
		public string getRoomOwner() { return owner; }
	}

	/// <summary>
	/// In this stub this class and the update, move, all-users and live-user event classes are
	/// empty, whereas the SDK's versions carry the data and results of their events.
	/// </summary>
	public class LobbyData
	{
	}

	public class RoomEvent
	{
		byte result;
		RoomData data;
		internal RoomEvent(byte result, RoomData data) { this.result = result; this.data = data; }
		public byte getResult() { return result; }
		public RoomData getData() { return data; }
	}

	public class LiveRoomInfoEvent
	{
		byte result;
		RoomData data;
		string[] joinedUsers;
		Dictionary<string, object> properties;
		internal LiveRoomInfoEvent(byte result, RoomData data, string[] joinedUsers, Dictionary<string, object> properties)
		{
			this.result = result; this.data = data; this.joinedUsers = joinedUsers; this.properties = properties;
		}
		public byte getResult() { return result; }
		public RoomData getData() { return data; }
		// No request of the game sets a room's custom data.
		public string getCustomData() { return ""; }
		public string[] getJoinedUsers() { return joinedUsers; }
		public Dictionary<string, object> getProperties() { return properties; }
	}

	public class ChatEvent
	{
		string message, sender;
		internal ChatEvent(string message, string sender) { this.message = message; this.sender = sender; }
		public string getMessage() { return message; }
		public string getSender() { return sender; }
	}

	public class UpdateEvent
	{
	}

	public class MoveEvent
	{
	}

	// The game never asks for all rooms; the type is here for the listener's signature.
	public class AllRoomsEvent
	{
		byte result;
		string[] roomIds;
		internal AllRoomsEvent(byte result, string[] roomIds) { this.result = result; this.roomIds = roomIds; }
		public byte getResult() { return result; }
		public string[] getRoomIds() { return roomIds; }
	}

	public class AllUsersEvent
	{
	}

	public class LiveUserInfoEvent
	{
	}

	public class MatchedRoomsEvent
	{
		byte result;
		RoomData[] rooms;
		internal MatchedRoomsEvent(byte result, RoomData[] rooms) { this.result = result; this.rooms = rooms; }
		public byte getResult() { return result; }
		public RoomData[] getRoomsData() { return rooms; }
	}
}
