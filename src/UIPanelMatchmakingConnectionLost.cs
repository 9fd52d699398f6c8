/*
 * Shows the opponent's avatar while a five-second countdown runs in the VS label, waiting for
 * someone to rejoin the room. initWithEnemy must come before opening, since it attaches the
 * room-join handler and stores the player that OnOpenned displays. Any user-joined notification
 * closes the dialog with Ok; the countdown running out or the back button closes it with Cancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMatchmakingConnectionLost : PanelDialog
{

    //Attributes

    #region UI

    public UIPanelMatchmakingPlayerAvatar player;
    public Text textVs;
    private PlayerData otherPlayer;
    private bool isCounting = false;
    private float timeToCountElapsed;
    /// <summary>
    /// Seconds before giving up.
    /// </summary>
    private float timeToCountTotal = 5;

    #endregion

    #region Overrides

    public override void OnOpenned()
    {
        base.OnOpenned();
        setPlayerData(otherPlayer);
        startCounter();
    }

    public override void OnClosed()
    {
        AppWarpConnection.Instance.OnUserJoinedRoom -= Instance_OnUserJoinedRoom;
        base.OnClosed();
    }

    #endregion

    public void initWithEnemy(PlayerData otherPlayer)
    {
        AppWarpConnection.Instance.OnUserJoinedRoom -= Instance_OnUserJoinedRoom;
        AppWarpConnection.Instance.OnUserJoinedRoom += Instance_OnUserJoinedRoom;
        this.otherPlayer = otherPlayer;
    }

    private void Instance_OnUserJoinedRoom(string roomId, string userName)
    {
        // Any join notification counts; the room id and user name are not checked.
        stopCounter();
        CloseThis(DialogResult.Ok);
    }

    private void startCounter()
    {
        // The guard keeps a second start from resetting a count that is already running.
        if (!isCounting)
        {
            isCounting = true;
            timeToCountElapsed = 0;
            textVs.text = Mathf.RoundToInt(timeToCountTotal).ToString();
        }
    }

    private void stopCounter()
    {
        if (isCounting)
        {
            isCounting = false;
            textVs.text = "VS";
        }
    }

    private void updateCounter()
    {
        if (isCounting)
        {
            // Unscaled time keeps counting while Time.timeScale is 0.
            timeToCountElapsed += Time.unscaledDeltaTime;
            // Adding 0.49 before rounding shows the seconds left rounded up: 0.3 s elapsed shows
            // 5, and 4.6 s shows 1.
            textVs.text = Mathf.RoundToInt(timeToCountTotal - timeToCountElapsed + 0.49f).ToString();
            if (timeToCountElapsed >= timeToCountTotal)
            {
                // Cleared before OnCounterDone so that the close happens only once.
                isCounting = false;
                OnCounterDone();
            }
        }
    }

    public void OnCounterDone()
    {
        CloseThis(DialogResult.Cancel);
    }

    //Updates
    public override void Update()
    {
        base.Update();
        updateCounter();
    }

    //Methods
    private void setPlayerData(PlayerData playerData)
    {
        if (playerData != null)
        {
            player.initWithPlayer(playerData.playerId, playerData.playerName, playerData.playerAvatar, playerData.playerLevel, false);
            player.setReady(playerData.isReady);
        }
        else
        {
            player.initWithPlayer(null, null, null, 0, false);
            player.setReady(false);
        }
    }

    /**
	* Show Result
	**/
    public void CloseThis(DialogResult aresult)
    {
        callPanelOnResult(aresult);
        PanelManager.closeAllDialogs("popUpPvPLost");
        // Detached here as well as in OnClosed; removing a handler that is not attached has no
        // effect.
        AppWarpConnection.Instance.OnUserJoinedRoom -= Instance_OnUserJoinedRoom;
    }

    public void OnButtonBack()
    {
        CloseThis(DialogResult.Cancel);
    }
}
