/*
 * Wraps the AppWarp WarpClient singleton in a persistent Unity component. The component registers
 * itself as the client's connection, room, notification and zone listener, and re-exposes the
 * client's results as C# events. Requests follow one pattern: a public method attaches the
 * caller's callback to the matching event, then issues the client call. The reply arrives later
 * through a listener method, which updates connectedUserName or joinedRoomId where relevant and
 * raises the event. Initialize must run first: it calls WarpClient.initialize with the key pair
 * and attaches the listeners, and Update pumps the client only once that has succeeded.
 */
using UnityEngine;
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.listener;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.command;

/// <summary>
/// One live instance is kept in Instance, normally created from a prefab by Init or
/// InitWithUserName.
/// </summary>
public class AppWarpConnection : MonoBehaviour, ConnectionRequestListener, RoomRequestListener, NotifyListener , ZoneRequestListener
{
    #region Fields

    /// <summary>
    /// Set by Init and InitWithUserName, and also by Initialize to whichever component initializes;
    /// the static field together with DontDestroyOnLoad keeps it across scenes.
    /// </summary>
    public static AppWarpConnection Instance = null;

    /// <summary>
    /// Key pair passed to WarpClient.initialize; nothing in this class assigns them, so they must
    /// be set on the component before Initialize runs.
    /// </summary>
    public string apiKey;
    public string secretKey;

    /// <summary>
    /// True only after WarpClient.initialize returned SUCCESS; it blocks a second initialization
    /// and gates the per-frame pump.
    /// </summary>
    private bool initialized;

    public delegate void Callback();

    public delegate void CallbackSuccess(bool success);

    public delegate void CallbackChat(string message, string sender);
    public delegate void CallbackRooms(bool success, string[] roomId);
    /// <summary>
    /// Mirrors a LiveRoomInfoEvent: room id, name, owner, custom data, joined user names and the
    /// property table.
    /// </summary>
    public delegate void CallbackRoomInfo(bool success, string roomId, string roomName, string roomOwner, string customData, string[] joinedUsers, Dictionary<string, object> properties);
    public delegate void CallbackRoomId(bool success, string roomId);
    public delegate void CallbackRoomProperties(string roomId, string userName, Dictionary<string, object> properties);
    public delegate void CallbackRoomUser(string roomId, string userName);

    /// <summary>
    /// Raised synchronously inside Initialize, so only handlers attached before that call receive
    /// it.
    /// </summary>
    public event CallbackSuccess OnInitialized;

    public event CallbackSuccess OnConnected;
    /// <summary>
    /// Raised from onDisconnectDone with whether the server reported SUCCESS; the user name and
    /// joined room are already cleared by then.
    /// </summary>
    public event CallbackSuccess OnDisconected;
    public event CallbackRoomId OnSubscribe;
    public event CallbackRoomId OnUnsubscribe;
    public event CallbackRoomId OnJoin;
    public event CallbackRoomId OnLeave;
    public event CallbackRooms OnGetAllRoomsDone;
    public event CallbackRooms OnGetMatchedRoomsDone;
    public event CallbackRoomInfo OnGetLiveRoomInfoDone;
    public event CallbackRoomId OnCreateRoomDone;
    public event CallbackSuccess OnUpdateRoomPropertiesDone;
    /// <summary>
    /// These four are server pushes rather than request replies, so no method here attaches them;
    /// subscribers add and remove their own handlers.
    /// </summary>
    public event CallbackRoomProperties OnUserUpdatedProperties;
    public event CallbackRoomUser OnUserJoinedRoom;
    public event CallbackRoomUser OnUserLeftRoom;
    public event CallbackChat OnChatReceiver;
    public event CallbackSuccess OnRoomDestroyed;

	#endregion

	#region Properties

    /// <summary>
    /// Becomes true as soon as Connect is called, before the server answers; onConnectDone clears
    /// the name on failure, and Disconnect or onDisconnectDone clear it on disconnect.
    /// </summary>
    public bool IsConnected { get { return !string.IsNullOrEmpty(connectedUserName); } }
    /// <summary>
    /// Set only by a successful onJoinRoomDone; cleared by a successful leave, by a failed join, or
    /// by any disconnect reply.
    /// </summary>
    public bool IsJoined { get { return !string.IsNullOrEmpty(joinedRoomId); } }

    public string joinedRoomId;
    public string connectedUserName;
    #endregion

    #region Methods

    /// <summary>
    /// Builds the singleton from the "_appwarp" Resources prefab and initializes it. It does
    /// nothing when Instance already exists. A failure at the prefab, instantiation or component
    /// step is logged and nothing is thrown.
    /// </summary>
    public static void Init()
    {
        if (Instance == null)
        {
			GameObject go = Resources.Load<GameObject>("_appwarp");
			if (go)
			{
				GameObject appWarpGo = (GameObject)Instantiate(go);
				if (appWarpGo)
				{
					Instance = appWarpGo.GetComponent<AppWarpConnection>();
					if (Instance)
						Instance.Initialize();
					else
						GameConsole.LogError("Couldn't find app warp component");			
				}else
					GameConsole.LogError("Error creating app warp object");
			}else
				GameConsole.LogError("Couldn't find app warp prefab"); 
        }
    }

    /// <summary>
    /// Three cases. With no instance it creates one, initializes it and connects. With an instance
    /// that is not connected it only connects. When already connected it calls back true at once,
    /// without contacting the server and without comparing username to connectedUserName.
    /// </summary>
    public static void InitWithUserName(string username, CallbackSuccess callback)
    {
        if (Instance == null)
        {
            GameObject go = Resources.Load<GameObject>("_appwarp");
            GameObject appWarpGo = (GameObject)Instantiate(go);
            Instance = appWarpGo.GetComponent<AppWarpConnection>();
            Instance.Initialize();
            Instance.Connect(username, callback);
        }
        else if (!Instance.IsConnected)
        {
            Instance.Connect(username, callback);
        }
        else
        {
            if (callback != null)
                callback(true);
        }
    }
	
	void Awake()
	{
		// Keeps the connection, its listener registrations and its subscribers alive across scene
		// loads.
		DontDestroyOnLoad(this.gameObject);
	}

    void OnDestroy()
    {
        // Drops the handlers that Reset clears, so destroyed subscribers on those events are not
        // called afterwards.
        Reset();
    }

    void Update()
    {
        // Pumps the client each frame, but only once initialization has succeeded.
        if (initialized)
            WarpClient.GetInstance().Update();
    }

    public void Initialize()
    {
        if (!initialized)
        {
            // Claims the singleton even if initialization then fails, so a component initialized
            // directly, not through Init, still becomes Instance.
            Instance = this;
            // Any result other than SUCCESS leaves initialized false, so a later Initialize call
            // tries again.
            byte error = WarpClient.initialize(apiKey, secretKey);
            if (error == WarpResponseResultCode.SUCCESS)
            {
                initialized = true;

                // Registered only once, because the initialized guard stops a second pass; the
                // four listener sections below implement these interfaces.
                WarpClient.GetInstance().AddConnectionRequestListener(this);
                WarpClient.GetInstance().AddRoomRequestListener(this);
                WarpClient.GetInstance().AddNotificationListener(this);
                WarpClient.GetInstance().AddZoneRequestListener(this);

                if (OnInitialized != null)
                    OnInitialized(true);
            }
            else
            {
                initialized = false;
                GameConsole.LogErrorFormat("App warp not initialized [error:{0}]!", error);
                if (OnInitialized != null)
                    OnInitialized(false);
            }
        }
    }

    public void Connect(string username, CallbackSuccess callback)
    {
        if (callback != null)
        {
            // Removing before adding keeps the same callback from being attached twice when
            // Connect is retried, so it fires once per reply. It stays attached for later connect
            // replies until its owner removes it or Reset runs. Every request method below uses
            // the same pattern with its own event.
            OnConnected -= callback;
            OnConnected += callback;
        }

        // Stored before the reply so IsConnected is already true while connecting; onConnectDone
        // clears it again if the connection fails.
        connectedUserName = username;
        GameConsole.LogFormat("Connecting {0}", username);
		WarpClient.GetInstance().Connect(username);
    }

    /// <summary>
    /// Subscribes to room and adds listeners
    /// </summary>
    public void SubscribeRoom(string roomId, CallbackRoomId callback)
    {
        if (callback != null)
        {
            OnSubscribe -= callback;
            OnSubscribe += callback;
        }
        // The outcome arrives in onSubscribeRoomDone, which reports the room id from the event
        // data.
        WarpClient.GetInstance().SubscribeRoom(roomId);
    }

    /// <summary>
    /// Connects the current user to the room.
    /// </summary>
    public void JoinRoom(string roomId, CallbackRoomId callback)
    {
        if (callback != null)
        {
            OnJoin -= callback;
            OnJoin += callback;
        }
        // joinedRoomId changes only when onJoinRoomDone arrives, not here.
        WarpClient.GetInstance().JoinRoom(roomId);
    }

    public void UnsubscribeRoom(string roomId, CallbackRoomId callback)
    {
        if (callback != null)
        {
            OnUnsubscribe -= callback;
            OnUnsubscribe += callback;
        }
        WarpClient.GetInstance().UnsubscribeRoom(roomId);
    }

    public void LeaveRoom(string roomId, CallbackRoomId callback)
    {
        if (callback != null)
        {
            OnLeave -= callback;
            OnLeave += callback;
        }
        // On success onLeaveRoomDone clears joinedRoomId and reports the room id; on failure it
        // reports an empty id.
        WarpClient.GetInstance().LeaveRoom(roomId);
    }

    public void DestroyRoom(string roomId, CallbackSuccess callback)
    {
        if (callback != null)
        {
            OnRoomDestroyed -= callback;
            OnRoomDestroyed += callback;
        }
        // The request goes out as the client's DeleteRoom, and the callback is attached to
        // OnRoomDestroyed.
        WarpClient.GetInstance().DeleteRoom(roomId);
    }


    public void Disconnect()
    {
        // Cleared at once so IsConnected turns false before the server answers; joinedRoomId stays
        // set until onDisconnectDone.
        connectedUserName = string.Empty;
        WarpClient.GetInstance().Disconnect();
    }


    public void GetRoomsInRange(int minUsers, int maxUsers, CallbackRooms callback)
    {
        if (callback != null) {
            OnGetMatchedRoomsDone -= callback;
            OnGetMatchedRoomsDone += callback;
        }
		// The reply comes through onGetMatchedRoomsDone, which reduces the matched room data to an
		// array of ids.
		WarpClient.GetInstance().GetRoomsInRange(minUsers, maxUsers);
    }

    public void GetLiveRoomInfo(string roomId, CallbackRoomInfo callback)
    {
        if (callback != null) {   
            OnGetLiveRoomInfoDone -= callback;
            OnGetLiveRoomInfoDone += callback;
        }
        WarpClient.GetInstance().GetLiveRoomInfo(roomId);
    }

    public void CreateRoom(string roomName, string roomOwner, int maxUsers, Dictionary<string, object> properties, CallbackRoomId callback)
    {
        if (callback != null) {
            OnCreateRoomDone -= callback;
            OnCreateRoomDone += callback;
        }                
		// The reply arrives in onCreateRoomDone with the new room id, or with an empty id on
		// failure. Nothing here subscribes to or joins the new room; callers do that afterwards.
		WarpClient.GetInstance().CreateRoom(roomName, roomOwner, maxUsers, properties);
    }

    public void UpdateRoomProperties(string roomId, Dictionary<string, object> properties, System.Collections.Generic.List<string> remove, CallbackSuccess callback)
    {
        if (callback != null) {
            OnUpdateRoomPropertiesDone -= callback;
            OnUpdateRoomPropertiesDone += callback;
        }
        Debug.LogFormat("[APPWARP] User {0} is updating room properties to \n{1}", connectedUserName, UIPanelMatchmakingPlayers.propertiesToString(properties));
		// The keys in remove are sent for deletion alongside the new values; the log line above
		// formats the table through UIPanelMatchmakingPlayers.
		WarpClient.GetInstance().UpdateRoomProperties(roomId, properties, remove);
    }

    #endregion

    #region Utils

    public void SendChat(string message)
    {
        WarpClient.GetInstance().SendChat(message);
    }
	

	/// <summary>
	/// Clears only the initialize, connect, disconnect, subscribe, unsubscribe, join and leave
	/// events; handlers on the query, notification, chat, property and room-destroy events stay
	/// attached.
	/// </summary>
	public void Reset()
	{
		OnInitialized = null;
		OnConnected = null;
		OnDisconected = null;
		OnSubscribe = null;
		OnUnsubscribe = null;
		OnJoin = null;
		OnLeave = null;
	}

    #endregion

    #region Interfaces

    #region ConnectionListener

    /// <summary>
    /// Reply to Connect. Every handler on OnConnected receives the outcome, including any attached
    /// by earlier Connect calls.
    /// </summary>
    public void onConnectDone(ConnectEvent eventObj)
    {
        if (eventObj.getResult() == WarpResponseResultCode.SUCCESS)
        {
            GameConsole.LogFormat("User {0} connected!", connectedUserName);
            if (OnConnected != null)
                OnConnected(true);
        }
        else
        {
            GameConsole.LogErrorFormat("User {0} not connected! [error: {1}]", connectedUserName, eventObj.getResult());
            // Undoes the early assignment in Connect, so IsConnected reports false again.
            connectedUserName = string.Empty;
            if (OnConnected != null)
                OnConnected(false);
        }
	}

    public void onDisconnectDone(ConnectEvent eventObj)
    {
        // Both are cleared whatever the result, so IsConnected and IsJoined read false after any
        // disconnect reply.
        connectedUserName = string.Empty;
        joinedRoomId = string.Empty;
        if (OnDisconected != null)
            OnDisconected(eventObj.getResult() == WarpResponseResultCode.SUCCESS);
    }

    /// <summary>
    /// Listener methods with empty bodies satisfy the interfaces and raise nothing.
    /// </summary>
    public void onInitUDPDone(byte resultCode)
    {
    }
    #endregion

    #region RoomRequestListener

    /// <summary>
    /// Callback called when subscribing to room from room.
    /// </summary>
    public void onSubscribeRoomDone(RoomEvent eventObj)
    {
        if (OnSubscribe != null)
            OnSubscribe((eventObj.getResult() == WarpResponseResultCode.SUCCESS), eventObj.getData().getId());
    }

    public void onUnSubscribeRoomDone(RoomEvent eventObj)
    {
        if (OnUnsubscribe != null)
            OnUnsubscribe((eventObj.getResult() == WarpResponseResultCode.SUCCESS), eventObj.getData().getId());
    }

    /// <summary>
    /// Called when the current user join the room.
    /// </summary>
    public void onJoinRoomDone(RoomEvent eventObj)
    {
        // Cleared first so that a failed join leaves IsJoined false, even if another room was
        // joined before.
        joinedRoomId = string.Empty;
        if (eventObj.getResult() == WarpResponseResultCode.SUCCESS)
            joinedRoomId = eventObj.getData().getId();

        if (OnJoin != null)
        {
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS)
                OnJoin(true, eventObj.getData().getId());
            else
                OnJoin(false, string.Empty);
        }
    }


    public void onLeaveRoomDone(RoomEvent eventObj)
    {
        // Only a successful leave clears the joined room; a failed one keeps IsJoined true.
        if (eventObj.getResult() == WarpResponseResultCode.SUCCESS)
            joinedRoomId = string.Empty;
        if (OnLeave != null)
        {
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS)
                OnLeave(true, eventObj.getData().getId());
            else
                OnLeave(false, string.Empty);
        }
    }

    public void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj)
    {
        if (OnGetLiveRoomInfoDone != null)
            OnGetLiveRoomInfoDone(eventObj.getResult() == WarpResponseResultCode.SUCCESS,
                eventObj.getData().getId(), eventObj.getData().getName(), eventObj.getData().getRoomOwner(), eventObj.getCustomData(), eventObj.getJoinedUsers(), eventObj.getProperties());
    }

    public void onSetCustomRoomDataDone(LiveRoomInfoEvent eventObj)
    {
    }

    public void onUpdatePropertyDone(LiveRoomInfoEvent liveRoomInfoEvent)
    {
        // Reply to UpdateRoomProperties; only the success flag is forwarded.
        if (OnUpdateRoomPropertiesDone != null)
            OnUpdateRoomPropertiesDone((liveRoomInfoEvent.getResult() == WarpResponseResultCode.SUCCESS));
    }

    public void onLockPropertiesDone(byte result)
    {
    }

    public void onUnlockPropertiesDone(byte result)
    {
    }
    #endregion

    #region NotifyListener

    public void onRoomCreated(RoomData eventObj)
    {
    }

    public void onRoomDestroyed(RoomData eventObj)
    {
    }

    /// <summary>
    /// Callback called when a user left the room.
    /// </summary>
    public void onUserLeftRoom(RoomData eventObj, string username)
    {
        // Forwards the room id from the notification's room data together with the user who left.
        if (OnUserLeftRoom != null)
            OnUserLeftRoom(eventObj.getId(), username);
    }

    /// <summary>
    /// Callback called when a users joins the room.
    /// </summary>
    public void onUserJoinedRoom(RoomData eventObj, string username)
    {        
        if (OnUserJoinedRoom != null)
            OnUserJoinedRoom(eventObj.getId(), username);
    }

    public void onUserLeftLobby(LobbyData eventObj, string username)
    {
    }

    public void onUserJoinedLobby(LobbyData eventObj, string username)
    {
    }

    public void onChatReceived(ChatEvent eventObj)
    {
        // Message first, then sender, matching the CallbackChat order.
        if (OnChatReceiver != null)
            OnChatReceiver(eventObj.getMessage(), eventObj.getSender());
    }

    public void onUpdatePeersReceived(UpdateEvent eventObj)
    {
    }

    /// <summary>
    /// Callback of the room properties had been updated by another user.
    /// </summary>
    public void onUserChangeRoomProperty(RoomData roomData, string sender, Dictionary<string, object> properties, Dictionary<string, string> lockedPropertiesTable)
    {
        // The locked-properties table is not forwarded; subscribers get the room id, the sender
        // and the changed properties.
        if (OnUserUpdatedProperties != null)
            OnUserUpdatedProperties(roomData.getId(), sender, properties);
    }

    public void onPrivateChatReceived(string sender, string message)
    {
    }

    public void onMoveCompleted(MoveEvent moveEvent)
    {
    }

    public void onUserPaused(string locid, bool isLobby, string username)
    {
    }

    public void onUserResumed(string locid, bool isLobby, string username)
    {
    }

    public void onGameStarted    (string sender, string roomId, string nextTurn)
    {
    }

    public void onGameStopped(string sender, string roomId)
    {
    }

    #endregion

    #region ZoneRequestListener

    public void onDeleteRoomDone(RoomEvent eventObj)
    {
    }

    public void onGetAllRoomsDone(AllRoomsEvent eventObj)
    {
        if (OnGetAllRoomsDone != null)
            OnGetAllRoomsDone((eventObj.getResult() == WarpResponseResultCode.SUCCESS), eventObj.getRoomIds());
    }

    public void onCreateRoomDone(RoomEvent eventObj)
    {
        if (OnCreateRoomDone != null)
        {
            // A failed create reports an empty id instead of reading the event's room data.
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS)
                OnCreateRoomDone(true, eventObj.getData().getId());
            else
                OnCreateRoomDone(false, string.Empty);
        }
    }

    public void onGetOnlineUsersDone(AllUsersEvent eventObj)
    {
    }

    public void onGetLiveUserInfoDone(LiveUserInfoEvent eventObj)
    {
    }

    public void onSetCustomUserDataDone(LiveUserInfoEvent eventObj)
    {
    }


    /// <summary>
    /// Callback of the rooms found between the given minimum and maximum users.
    /// </summary>
    public void onGetMatchedRoomsDone(MatchedRoomsEvent matchedRoomsEvent)
    {
        // Starts empty, so failure and a successful empty match both report an empty array. For
        // example, two matched rooms give a two-element id array with success true.
        List<string> ids = new List<string>();
        if (matchedRoomsEvent.getResult() == WarpResponseResultCode.SUCCESS)
        {
            foreach (RoomData room in matchedRoomsEvent.getRoomsData())
            {
                ids.Add(room.getId());
            }
        }
        if (OnGetMatchedRoomsDone != null)
            OnGetMatchedRoomsDone(matchedRoomsEvent.getResult() == WarpResponseResultCode.SUCCESS, ids.ToArray());
    }

    public void onPrivateUpdateReceived(string sender, byte[] update, bool fromUdp)
    {
    }

    public void onNextTurnRequest(string lastTurn)
    {
    }
    #endregion

    #endregion
}
