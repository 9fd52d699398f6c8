/*
 * Popup shown after sign-in. Show chooses between the first-time texts and the sync-success texts,
 * logs a screen name, and opens the AEPopup taken from the same GameObject. The Dismiss button
 * hides it through the static self.
 */
using UnityEngine;

public class LoginResultPopup : MonoBehaviour
{
    public TMPro.TextMeshPro lb_title;
    public TMPro.TextMeshPro lb_desc;
    public TMPro.TextMeshPro lb_bt_txt;
    public static LoginResultPopup self;

    /// <summary>
    /// Assigned in Awake, so Show works only after Awake has run.
    /// </summary>
    public AEPopup pop { get; private set; }

    void Awake()
    {
        self = this;
        pop = GetComponent<AEPopup>();
    }

    void OnDestroy()
    {
        self = null;
    }

    /// <summary>
    /// true selects the first-time texts with the play label; false selects the sync-success texts
    /// with the continue label.
    /// </summary>
    public void Show(bool newUser)
    {
        if (newUser)
        {
            GoogleAnaliticsComponent.Instance.LogScreen("popup_signin_firsttime");
            lb_title.text = LocalLang.findTextWithStringId("pop_login_res_title1");
            lb_desc.text = LocalLang.findTextWithStringId("pop_login_res_lb_desc_yes");
            lb_bt_txt.text = LocalLang.findTextWithStringId("lb_play");
        }
        else
        {
            GoogleAnaliticsComponent.Instance.LogScreen("popup_signin_syncsuccess");
            lb_title.text = LocalLang.findTextWithStringId("pop_login_res_title2");
            lb_desc.text = LocalLang.findTextWithStringId("pop_login_res_lb_desc_no");
            lb_bt_txt.text = LocalLang.findTextWithStringId("lb_continue");
        }
        pop.Show();
    }

	public void ButtonClick(LoginResultPopupButton.Action action)
	{
		switch (action)
		{
			case LoginResultPopupButton.Action.Dismiss: pop.Hide(); break;
		}
	}           
}
