/*
 * Button that forwards its inspector-set action to the live LoginPopup through LoginPopup.self.
 */
using UnityEngine;
using AE;

public class LoginPopupButton : AE.Button
{
    public Action action;

    public enum Action
    {
        /// <summary>
        /// Login and Register switch tabs; GoLogin and GoRegister submit the form.
        /// </summary>
        Login, Register, GoLogin, GoRegister, Back, ForgotPass,HasAccount
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnClick()
    {
        base.OnClick();

        LoginPopup.self.ButtonClick(this.action);
    }
}
