/*
 * Opening the panel removes the property-update handler and adds it again, so a second init does
 * not subscribe twice. A guest then writes its own properties into the room, and the room's live
 * info is fetched. The fetched info and each later update for this room both redraw the two
 * avatars from one property set. Closing removes the handlers from the connection's events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// The versus panel: the room's host and guest, read from the room properties.
public class UIPanelMatchmakingPlayers : PanelDialog
{
    public UIPanelMatchmakingPlayerAvatar host;
    public UIPanelMatchmakingPlayerAvatar guest;
    public Text textRoom;
    private string roomId;

    public void initWithRoomIdAndCurrentPlayer(string roomId, PlayerData player)
    {
        this.roomId = roomId;
        textRoom.text = roomId;
        AppWarpConnection.Instance.OnUserUpdatedProperties -= OnUserUpdatedProperties;
        AppWarpConnection.Instance.OnUserUpdatedProperties += OnUserUpdatedProperties;
        if (!player.isHost)
        {
            Dictionary<string, object> props = new Dictionary<string, object>();
            player.setProperties(ref props, false);
            AppWarpConnection.Instance.UpdateRoomProperties(roomId, props, null, null);
        }
        AppWarpConnection.Instance.GetLiveRoomInfo(roomId, OnGetLiveRoomInfoDone);
    }

    public override void OnClosed()
    {
        AppWarpConnection.Instance.OnUserUpdatedProperties -= OnUserUpdatedProperties;
        AppWarpConnection.Instance.OnGetLiveRoomInfoDone -= OnGetLiveRoomInfoDone;
        base.OnClosed();
    }

    void OnGetLiveRoomInfoDone(bool success, string roomId, string roomName, string roomOwner, string customData, string[] joinedUsers, Dictionary<string, object> properties)
    {
        // A failure, or info for another room, is ignored; only a success for this panel's room
        // removes the handler before drawing.
        if (success && roomId == this.roomId)
        {
            AppWarpConnection.Instance.OnGetLiveRoomInfoDone -= OnGetLiveRoomInfoDone;
            showPlayers(properties);
        }
    }

    void OnUserUpdatedProperties(string roomId, string userName, Dictionary<string, object> properties)
    {
        if (roomId == this.roomId)
            showPlayers(properties);
    }

    void showPlayers(Dictionary<string, object> properties)
    {
        showPlayer(host, properties, true);
        showPlayer(guest, properties, false);
    }

    /// <summary>
    /// The same property set is read twice, with isHost true for the host avatar and false for the
    /// guest. A fresh PlayerData on each call means nothing from an earlier redraw carries over.
    /// </summary>
    static void showPlayer(UIPanelMatchmakingPlayerAvatar avatar, Dictionary<string, object> properties, bool isHost)
    {
        PlayerData player = new PlayerData();
        player.getProperties(properties, isHost);
        avatar.initWithPlayer(player.playerId, player.playerName, player.playerAvatar, player.playerLevel, isHost);
        avatar.setReady(player.isReady);
    }

    /// <summary>
    /// Properties a=1 and b=x give the lines a=1 and b=x, each ending in a newline, in the
    /// dictionary's order; null gives an empty string.
    /// </summary>
    public static string propertiesToString(Dictionary<string, object> properties)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        if (properties != null)
            foreach (KeyValuePair<string, object> pair in properties)
                text.AppendFormat("{0}={1}\n", pair.Key, pair.Value);
        return text.ToString();
    }
}
