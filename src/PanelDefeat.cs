/*
 * Defeat dialog that returns the player to the Map scene both from its OK button and whenever the
 * dialog is closed.
 */
using Saga;
using Saga.Database;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelDefeat : PanelDialog
{
    public void OnOk()
    {
        SceneManager.sharedManager.changeSceneAsync("Map", null);
    }

    public override void OnClosed()
    {
        SceneManager.sharedManager.changeSceneAsync("Map", null);
        base.OnClosed();
    }
}
