/*
 * Runs the matchmaking dialog. On opening, it describes the local player as a PlayerData and asks
 * AppWarpConnection for rooms holding exactly one user. With no such room, it creates a two-seat
 * room carrying the local player's host properties. Otherwise it fetches live info for every room
 * found and either lists the room or, when the host slot belongs to the local user, re-enters it.
 * Entering a room goes subscribe, then join, then closes this dialog and hands the room id and
 * player to the "popUpVersus" panel. Each callback detaches itself first, because
 * AppWarpConnection keeps handlers attached until they are removed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPanelMatchmaking : PanelDialog
{
    public Button button;
    public UISpawner spawnerUsers;
    public PlayerData currentPlayerData;
    /// <summary>
    /// Reply to GetRoomsInRange(1, 1). One live-info request goes out per id, and all the replies
    /// land in OnGetLiveRoomInfoDone, which therefore stays attached.
    /// </summary>
    private void OnGetRoomsInRangeDone(bool success, string[] ids)
    {
        AppWarpConnection.Instance.OnGetMatchedRoomsDone -= OnGetRoomsInRangeDone;
        if (success)
        {
            if (ids.Length > 0)
            {
                foreach (string roomId in ids)
                {
                    AppWarpConnection.Instance.GetLiveRoomInfo(roomId, OnGetLiveRoomInfoDone);
                }
            }
            else
            {
                GameConsole.LogError("No rooms found. Creating...");

                Dictionary<string, object> props = new Dictionary<string, object>();
                // The creator takes the host slot, so setProperties writes the suffix-1 keys that
                // OnGetLiveRoomInfoDone later reads back.
                currentPlayerData.isHost = true;
                currentPlayerData.setProperties(ref props, currentPlayerData.isHost);
                // The room name is the current UTC tick count, the owner is the player name, and
                // maxUsers is 2, leaving one seat for an opponent.
                AppWarpConnection.Instance.CreateRoom(System.DateTime.UtcNow.Ticks.ToString(), currentPlayerData.playerName, 2, props, OnCreateRoomDone);
            }
        }
        else
        {
            GameConsole.LogError("Error retreiving rooms in range");
        }
    }

    void OnCreateRoomDone(bool success, string roomId)
    {
        AppWarpConnection.Instance.OnCreateRoomDone -= OnCreateRoomDone;        
        if (success)
        {
            // A newly created room is neither subscribed nor joined, so the subscribe and join
            // chain follows.
            AppWarpConnection.Instance.SubscribeRoom(roomId, OnSubscribed);
        }
        else
        {
            GameConsole.LogErrorFormat("Error get room info");
        }
    }

    void OnSubscribed(bool success, string id)
    {
        AppWarpConnection.Instance.OnSubscribe -= OnSubscribed;
        if (success)
        {
            AppWarpConnection.Instance.JoinRoom(id, OnJoined);
        }
        else
        {
            GameConsole.LogErrorFormat("Error subscribing room {0}", id);
        }
    }

    void OnJoined(bool success, string id)
    {
        AppWarpConnection.Instance.OnJoin -= OnJoined;
        if (success)
        {
            // Detached here so that later room-info replies neither list rooms nor start another
            // subscribe after the dialog has moved on.
            AppWarpConnection.Instance.OnGetLiveRoomInfoDone -= OnGetLiveRoomInfoDone;
			PanelManager.closeAllDialogs(popUpId);		
            UIPanelMatchmakingPlayers panel = PanelManager.showAllDialogs("popUpVersus") as UIPanelMatchmakingPlayers;
            panel.initWithRoomIdAndCurrentPlayer(id, currentPlayerData);
        }
        else
        {
            GameConsole.LogErrorFormat("Error joining room {0}", id);
        }
    }

    void OnGetLiveRoomInfoDone(bool success, string roomId, string roomName, string roomOwner, string customData, string[] joinedUsers, Dictionary<string, object> properties)
    {
        if (success)
        {
            PlayerData pd = new PlayerData();
            // Reads the host slot, with suffix 1, from the room's properties.
            pd.getProperties(properties, true);
            // The local user already hosts this room. If it is the joined room, the versus panel
            // opens directly with the stored player data; otherwise the subscribe and join chain
            // runs.
            if (pd.userName == currentPlayerData.userName)
            {                
                if (AppWarpConnection.Instance.IsJoined && AppWarpConnection.Instance.joinedRoomId == roomId)
                {
                    AppWarpConnection.Instance.OnGetLiveRoomInfoDone -= OnGetLiveRoomInfoDone;
					PanelManager.closeAllDialogs(popUpId);		
                    currentPlayerData = pd;
                    UIPanelMatchmakingPlayers panel = PanelManager.showAllDialogs("popUpVersus") as UIPanelMatchmakingPlayers;
                    panel.initWithRoomIdAndCurrentPlayer(roomId, currentPlayerData);
                }
                else
                {
                    AppWarpConnection.Instance.SubscribeRoom(roomId, OnSubscribed);
                }
            }
            else {
                // The host's player name is passed as roomName and the host's user name as
                // roomOwner.
                spawnRoom(roomId, pd.playerName, pd.userName, properties);
            }            
        }
        else
        {
            GameConsole.LogErrorFormat("Error get room info");
        }
    }

    public override void OnOpenned()
    {
        base.OnOpenned();
        spawnerUsers.clear();
        // Without a valid player id nothing is requested, and the list stays cleared.
        if (PlayerInfo.sharedInstance.IsPlayerIdValid)
        {
            currentPlayerData = new PlayerData();
            currentPlayerData.playerId = PlayerInfo.sharedInstance.playerId.ToString();
            currentPlayerData.playerName = PlayerInfo.sharedInstance.userName.ToString();
			currentPlayerData.playerLevel = 1;
			currentPlayerData.playerAvatar = "t1-goblin-shaman";
            // Rooms are recognised as the local user's by this name in OnGetLiveRoomInfoDone.
            currentPlayerData.userName = AppWarpConnection.Instance.connectedUserName;
            currentPlayerData.isReady = false;
            currentPlayerData.isHost = false;

            // Minimum and maximum user count are both 1, so only rooms with exactly one user
            // match.
            AppWarpConnection.Instance.GetRoomsInRange(1, 1, OnGetRoomsInRangeDone);
        }
        else
        {
            GameConsole.LogError("<NULL> Invalid Player Id");
        }
    }

    public override void OnClosed()
    {
        // Keeps pending room-info replies from acting on the closed dialog.
        AppWarpConnection.Instance.OnGetLiveRoomInfoDone -= OnGetLiveRoomInfoDone;                
        base.OnClosed();
    }

    public UIPanelMatchmakingPlayerItem spawnRoom(string roomId, string roomName, string roomOwner, Dictionary<string, object> properties)
    {
        var item = spawnerUsers.spawn<UIPanelMatchmakingPlayerItem>(true);
        if (item)
        {
            item.init(roomId, roomName, roomOwner, properties);
        }
        return item;
    }

    public void OnRoomSelected(UIPanelMatchmakingPlayerItem item)
    {
        AppWarpConnection.Instance.SubscribeRoom(item.RoomId, OnSubscribed);
    }

    public void OnButtonPushed()
    {
        hideDialog();
    }

    public event System.Action<string, string> OnPushedInvadeEvent;
    private Dictionary<string, UIPanelMatchmakingPlayerItem> lobbyPlayers = new Dictionary<string, UIPanelMatchmakingPlayerItem>();

    // A player in the lobby is listed without a room; clicking the line invades him.
    public void OnPlayerAppeared(string playerId, string userName, string avatarUrl, int level)
    {
        // Any earlier item for the same user is removed first, so a repeated appearance replaces
        // it instead of adding a duplicate.
        OnPlayerDisappeared(userName);
        // Spawned with no room id or properties, with the user name filling both the name and the
        // owner.
        lobbyPlayers[userName] = spawnRoom(null, userName, userName, null);
    }

    public void OnPlayerDisappeared(string userName)
    {
        UIPanelMatchmakingPlayerItem item;
        if (lobbyPlayers.TryGetValue(userName, out item))
        {
            lobbyPlayers.Remove(userName);
            spawnerUsers.remove(item.gameObject);
        }
    }

    public void OnPushedInvade(string targetUserName)
    {
        if (OnPushedInvadeEvent != null)
            OnPushedInvadeEvent(currentPlayerData.userName, targetUserName);
    }
}

/// <summary>
/// Holds one player's slot in a room's property table. Each key is a field prefix plus "1" for the
/// host slot or "2" for the other, so host true gives id1, name1, avatar1, level1, ready1, host1
/// and uname1.
/// </summary>
public class PlayerData
{
    public string playerId;
    public string playerName;
    public string playerAvatar;
    public string userName;
	public int playerLevel;
	public bool isReady;
    public bool isHost;

    public void getProperties(Dictionary<string, object> props, bool host)
    {
        string suffix = host ? "1" : "2";
        playerId = getPropValue(props, "id" + suffix);
        playerName = getPropValue(props, "name" + suffix);
        playerAvatar = getPropValue(props, "avatar" + suffix);
        // Every value is read back as a string, so the level and the flags are converted through
        // Saga.Utils.Convert.
        playerLevel = Saga.Utils.Convert.toInt(getPropValue(props, "level" + suffix));
        isReady = Saga.Utils.Convert.toBool(getPropValue(props, "ready" + suffix));        
		isHost = Saga.Utils.Convert.toBool(getPropValue(props, "host" + suffix));        
        userName = getPropValue(props, "uname" + suffix);
    }

    public void setProperties(ref Dictionary<string, object> props, bool host)
    {
        string suffix = host ? "1" : "2";
        setPropValue(ref props, "id" + suffix, playerId);
        setPropValue(ref props, "name" + suffix, playerName);
        setPropValue(ref props, "avatar" + suffix, playerAvatar);
        setPropValue(ref props, "level" + suffix, playerLevel);
        setPropValue(ref props, "ready" + suffix, isReady);
		setPropValue(ref props, "host" + suffix, isHost);
		setPropValue(ref props, "uname" + suffix, userName);
    }

    /// <summary>
    /// Returns defaultValue for a null table, a missing key or a null value; otherwise it returns
    /// the value's ToString.
    /// </summary>
    string getPropValue(Dictionary<string, object> props, string key, string defaultValue = "")
    {
        if (props != null && props.ContainsKey(key) && props[key] != null)
        {
            return props[key].ToString();
        }
        return defaultValue;
    }

    /// <summary>
    /// Does nothing on a null table; an existing key is overwritten.
    /// </summary>
    void setPropValue(ref Dictionary<string, object> props, string key, object value)
    {
        if (props != null)
        {
            props[key] = value;
        }
    }
}
