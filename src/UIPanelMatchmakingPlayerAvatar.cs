using UnityEngine;
using UnityEngine.UI;

// One player of the versus panel: name, level and whether the player is ready.
public class UIPanelMatchmakingPlayerAvatar : MonoBehaviour
{
    public Text textName;
    public Text textLevel;
    public GameObject readyMark;

    public void initWithPlayer(string playerId, string playerName, string avatar, int level, bool isHost)
    {
        textName.text = playerName;
        textLevel.text = level > 0 ? level.ToString() : string.Empty;
    }

    public void setReady(bool ready)
    {
        readyMark.SetActive(ready);
    }
}
