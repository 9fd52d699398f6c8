using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// A line of the matchmaking list: an open room (joined when clicked) or a player in the lobby (invaded when clicked).
public class UIPanelMatchmakingPlayerItem : MonoBehaviour
{
    public Text textName;
    private string roomId;
    private string owner;

    public string RoomId { get { return roomId; } }

    public void init(string roomId, string roomName, string roomOwner, Dictionary<string, object> properties)
    {
        this.roomId = roomId;
        owner = roomOwner;
        textName.text = roomName;
    }

    public void OnClick()
    {
        UIPanelMatchmaking panel = GetComponentInParent<UIPanelMatchmaking>();
        if (roomId != null)
            panel.OnRoomSelected(this);
        else
            panel.OnPushedInvade(owner);
    }
}
