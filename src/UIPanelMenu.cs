/*
 * Menu dialog exposing a login button; opening it adds nothing beyond the base dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMenu : PanelDialog
{
	
	public Button buttonFacebookLogin;
	
	public override void OnOpenned ()
	{
		base.OnOpenned ();
	}
}
