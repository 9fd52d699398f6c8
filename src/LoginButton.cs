/*
 * Button that forwards its inspector-set Action to SceneLogin.self after the base click handling
 * runs.
 */
using System;
using UnityEngine;

public class LoginButton : AE.Button {
    public Action action;

    protected override void OnClick()
    {
        base.OnClick();
        SceneLogin.self.ButtonClick(this.action);
    }

    public enum Action
    {
        LoginGoogleAccount,
        LoginAsGuest,
        Restart
    }
}
