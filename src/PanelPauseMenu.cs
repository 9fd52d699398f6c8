/*
 * Pause dialog where each button first hides the dialog: OK just resumes, surrender sets the
 * TimeScaller flag and opens the "leave" dialog, and restart reloads the PVE scene.
 */
using Saga;
using Saga.Database;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelPauseMenu : PanelDialog
{
    public void OnOk()
    {
        hideDialog();
    }

    public void OnSurender()
    {
        hideDialog();
        TimeScaller.overrideEvents = true;
        PanelManager.main.showDialog("leave");
    }

    public void OnRestart()
    {
        hideDialog();
        SceneManager.sharedManager.changeScene(SceneIDs.PVE, null);
    }
}
