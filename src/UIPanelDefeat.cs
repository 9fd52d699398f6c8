/*
 * Defeat dialog for battles: pressing Next builds a lost BattleResult from the current battle,
 * removes one stored user preference and loads the next scene with that result. The destination is
 * the Map scene unless the static overrideNextSceneId holds a scene id.
 */
using Saga;
using Saga.Database;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPanelDefeat : PanelDialog
{
    public Button buttonNext;
    public Image imageThumbnail;

    //if not set default map scenes is go to
    public static string overrideNextSceneId = string.Empty;

    public override void OnOpenned()
    {
        base.OnOpenned();
    }

    public void OnButtonNextPressed()
    {
        Debug.LogError("ON BUTTON NEXT PRESSED");
        OnBattleLost();
    }

    void OnBattleLost()
    {
        BattleResult result = new BattleResult();
        result.battleInfo = BattleController.Instance.battle;
        result.battleCompletionState = BattleCompletionState.BattleCompletedWithLost;
        UserPrefs.RemoveKey(UserPrefsKey.PveBattleAfterMapChange);
        // The override is static and nothing here clears it, so it also applies to later defeats.
        if (string.IsNullOrEmpty(UIPanelDefeat.overrideNextSceneId))
        {
            SceneManager.sharedManager.changeSceneAsync("Map", result);
        }
        else
        {
            SceneManager.sharedManager.changeSceneAsync(UIPanelDefeat.overrideNextSceneId, result);
        }
    }
}
