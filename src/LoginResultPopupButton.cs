/*
 * Button that passes its action to LoginResultPopup through the static self.
 */
using UnityEngine;
using AE;

public class LoginResultPopupButton : AE.Button
{
	public enum Action
    {
        Dismiss
    }
    
    public Action action;

	protected override void OnClick()
    {
        base.OnClick();

		LoginResultPopup.self.ButtonClick(this.action);
    }
}
