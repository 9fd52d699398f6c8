/*
 * Modal popup that reports a two-way choice through a bool callback. Show stores the callback and
 * opens the popup. ButtonClick hides it and calls back with true for ContinueWithCurrent or false
 * for UseGoogleAccount.
 */
using System;
using UnityEngine;

public class LoginGIDBoundOtherPopup : MonoBehaviour {
    public static LoginGIDBoundOtherPopup self;
    private AEPopup pop;
    private AE.voidBool callback;

    private void Awake()
    {
        self = this;
        this.pop = base.GetComponent<AEPopup>();
    }

    /// <summary>
    /// Show must have run first, since it is what sets callback.
    /// </summary>
    public void ButtonClick(LoginGIDBoundOtherPopupButton.Action action)
    {
        this.pop.Hide();
        switch (action)
        {
            case LoginGIDBoundOtherPopupButton.Action.UseGoogleAccount:
                this.callback(false);
                break;

            case LoginGIDBoundOtherPopupButton.Action.ContinueWithCurrent:
                this.callback(true);
                break;
        }
    }

    private void OnDestroy()
    {
        self = null;
    }

    public void Show(AE.voidBool callback)
    {
        this.callback = callback;
        this.pop.Show();
    }
}
