/*
 * Button that passes its inspector-set Action to LoginGIDBoundOtherPopup.self once the base click
 * handling has run.
 */
using System;
using UnityEngine;

public class LoginGIDBoundOtherPopupButton : AE.Button {
    public Action action;

    protected override void OnClick()
    {
        base.OnClick();
        LoginGIDBoundOtherPopup.self.ButtonClick(this.action);
    }

    public enum Action
    {
        UseGoogleAccount,
        ContinueWithCurrent
    }
}
