/*
 * Email and password popup with a Login tab and a Register tab. Every edit to the three input
 * fields, and every tab switch, rebuilds the list of validation errors. Buttons reach this popup
 * through the static self and end up in ButtonClick. A submit either prints the stored errors or
 * sends one batched request on the shared UnifiedRequest. OnLoginResponse shows the server status;
 * on success it stores the player and prefs, then fades out and loads the map.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;

public class LoginPopup : MonoBehaviour
{
    public AEInputField input_email;
    public AEInputField input_pass;
    public AEInputField input_pass_conf;
    public GameObject panel_login;
    public GameObject panel_register;
    public LoginPopupButton bt_login;
    public LoginPopupButton bt_register;
    public LoginPopupButton bt_go_login;
    public LoginPopupButton bt_go_register;
    public Color c_success;
    public Color c_failed;
	public TMPro.TextMeshPro lb_status;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. LoginPopupButton clicks reach the popup only through
    /// this field, so the most recently awakened instance receives them.
    /// </summary>
    public static LoginPopup self;
    /// <summary>
    /// Minimum password length in characters, used by both the check and the error text. With 5,
    /// "abcd" fails and "abcde" passes.
    /// </summary>
    public int pass_min = 5;

    private AEPopup pop;
    private Mode mode;
    /// <summary>
    /// Rebuilt by UpdateUIOnDataChange. Login sends nothing while it holds any entry;
    /// ForgotPassword looks only for the email error.
    /// </summary>
    private List<DataError> dataErrors = new List<DataError>();
    private Regex regEmail = new Regex(@"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", RegexOptions.IgnoreCase);
    /// <summary>
    /// Set by Login when a register request carries the current player id.
    /// LoginOrRegisterSuccessfull then keeps the local player data instead of replacing it with the
    /// response.
    /// </summary>
    private bool bindAccount;

    private enum Mode
    {
        Register,
        Login
    }

    private enum DataError
    {
        EmailMallformed,
        ShortPassword,
        NoPasswordMatch
    }

    void Awake()
    {
        self = this;

        pop = GetComponent<AEPopup>();

        // Each text change revalidates, so dataErrors follows edits without a separate check on
        // submit.
        input_email.del_OnTextChange += OnEmailChange;
        input_pass.del_OnTextChange += OnPass1Change;
        input_pass_conf.del_OnTextChange += OnPass2Change;

        lb_status.text = string.Empty;
    }
    
    void OnDestroy()
    {
        input_email.del_OnTextChange -= OnEmailChange;
        input_pass.del_OnTextChange -= OnPass1Change;
        input_pass_conf.del_OnTextChange -= OnPass2Change;
        self = null;
        pop = null;
    }

    void OnEnable()
    {
        // Prefills the email that LoginOrRegisterSuccessfull saved after the last success, or
        // leaves the field blank if none was saved.
        input_email.text = UserPrefs.HasKey(UserPrefsKey.PreviousLoginEmail) ? UserPrefs.GetStringByKey(UserPrefsKey.PreviousLoginEmail) : string.Empty;
        input_pass.text = string.Empty;
        input_pass_conf.text = string.Empty;
    }

    /// <summary>
    /// The mode is stored before validating because UpdateUIOnDataChange's rules depend on it.
    /// Clearing the status label keeps a message from the other tab from lingering.
    /// </summary>
    void UpdateModeUI(Mode mode)
    {
        this.mode = mode;

        switch (mode)
        {
            case Mode.Login:
                bt_login.Highlighted = true;
                bt_register.Highlighted = false;
                panel_login.SetActive(true);
                panel_register.SetActive(false);
                break;
            case Mode.Register:
                bt_login.Highlighted = false;
                bt_register.Highlighted = true;                
                panel_login.SetActive(false);
                panel_register.SetActive(true);
                break;
        }

		lb_status.text = string.Empty;
        
        UpdateUIOnDataChange();
    }

    /// <summary>
    /// Starts from an empty list. The email check applies in both modes, the length check in both,
    /// and the match check only in Register. For example, registering with "abcd" and "abce" with
    /// pass_min 5 gives ShortPassword and NoPasswordMatch. This method changes no UI; the errors
    /// appear only when Login or ForgotPassword prints them.
    /// </summary>
    void UpdateUIOnDataChange()
    {
        dataErrors.Clear();

        string email = input_email.text;
        string pass1 = input_pass.text;
        string pass2 = input_pass_conf.text;

        if (!regEmail.IsMatch(email))
        {
            dataErrors.Add(DataError.EmailMallformed);
        }

        switch (mode)
        {
            case Mode.Login:
                if (pass1.Length < pass_min)
                {
                    dataErrors.Add(DataError.ShortPassword);
                }
                break;
            case Mode.Register:
                if (pass1.Length < pass_min)
                {
                    dataErrors.Add(DataError.ShortPassword);
                }
                // string.Equals(string) is ordinal, so the comparison is case-sensitive and exact.
                if (!pass1.Equals(pass2))
                {
                    dataErrors.Add(DataError.NoPasswordMatch);
                }  
                break;
        }

        
    }

    /// <summary>
    /// Writes one "-"-prefixed localized line per entry, in list order, each ending in a newline.
    /// pass_min is formatted into the short-password text. An empty list returns an empty string.
    /// </summary>
    string GetDataErrorText(List<DataError> list)
    {
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < list.Count; i++)
        {
            switch (list[i])
            {
                case DataError.EmailMallformed: sb.Append("-").Append(LocalLang.findTextWithStringId("login_data_err_email")).Append("\n"); break;
                case DataError.NoPasswordMatch: sb.Append("-").Append(LocalLang.findTextWithStringId("login_data_err_no_pass_match")).Append("\n"); break;
                case DataError.ShortPassword: sb.Append("-").Append(string.Format(LocalLang.findTextWithStringId("login_data_err_short_pass"), pass_min)).Append("\n"); break;
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// loginOrRegister true means log in and false means register; both use the LoginDefault
    /// request. The fields are appended to the shared UnifiedRequest before Send. bindAccount is
    /// reset on every call so a previous register cannot leak into this one.
    /// </summary>
    void Login(string email, string password, bool loginOrRegister, AE.voidOutput OnLoginResponse)
    {
        bindAccount = false;

        if (dataErrors.Count == 0)
        {
            AE.UnifiedRequest.Instance.AppendRequest(AE.RequestMode.LoginDefault);
            AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.UserEmail, email);
            AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.UserPassword, password);
            AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.IsLoggingInMode, loginOrRegister);

            // Only on register with a valid existing player id: that id goes along as
            // LastPlayerId, and the success path keeps the local player.
            if (!loginOrRegister && PlayerInfo.sharedInstance.IsPlayerIdValid)
            {
                AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.LastPlayerId, PlayerInfo.sharedInstance.playerId.ToString());
                bindAccount = true;
            }

            AE.UnifiedRequest.Instance.Send(OnLoginResponse);
        }
        else
        {
            lb_status.text = GetDataErrorText(dataErrors);
            lb_status.color = c_failed;
        }
    }

    /// <summary>
    /// Uses the cached dataErrors without revalidating. Password errors are ignored, since only the
    /// email is sent.
    /// </summary>
    void ForgotPassword()
    {
        if (dataErrors.Contains(DataError.EmailMallformed))
        {
            lb_status.text = GetDataErrorText(new List<DataError>() { DataError.EmailMallformed });
            lb_status.color = c_failed;
        }
        else
        {
            AE.UnifiedRequest.Instance.AppendRequest(AE.RequestMode.ResetUserPass);
            AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.UserEmail, input_email.text);
            AE.UnifiedRequest.Instance.Send(ForgotPassResponse);
        }
    }

    /// <summary>
    /// Unless binding, replaces the local identity with the response, rewinds UserPrefs and loads
    /// the prefs the server sent. In both cases it records the login mode and email, hides the
    /// popup, fades the loading screen in, and loads the map after the fade.
    /// </summary>
    void LoginOrRegisterSuccessfull(LoginResponse loginResponse)
    {
        if (!bindAccount)
        {
            PlayerInfo.sharedInstance.userName = loginResponse.Name;
            PlayerInfo.sharedInstance.playerId = loginResponse.playerID;
            PlayerInfo.sharedInstance.userId = "uid";
            PlayerInfo.sharedInstance.Save();

            UserPrefs.rewind(false);
            UserPrefs.DeserializeAndSave(loginResponse.deviceUserPrefs);

			var mapChaptersManager = MapChaptersManager.Instance;
			// Logs the map chapter data read after the server prefs were applied.
			AE.Utils.print ("MapChapters After Server Data Deserialization : " + mapChaptersManager.Data);
        }

        R.LoggedIn = LoginMode.AccountGoogle;
        UserPrefs.SetStringWithKey(UserPrefsKey.PreviousLoginEmail, input_email.text);

        pop.Hide();
        LoadingScreen.Instance.Show(LoadingScreen.Mode.White, LoadingScreen.TransitionMode.FadeIn);
        // Invoke takes the method name as a string, so renaming GOMap breaks this call without a
        // compile error. The extra 0.1 s lets the fade finish first.
        Invoke("GOMap", LoadingScreen.fadeTime+0.1f);
    }

    void GOMap()
    {
        SceneLogin.self.GoMap();
    }

    void OnLoginResponse(AE.DBOutput data)
    {
		// The color comes from LoginStatusHelper, so the cases below set only the text.
		lb_status.color = LoginStatusHelper.Successfull(data.Login.stats) ? c_success : c_failed;

        // EmailNotResolved, LoginOk and RegisterOk continue to the success path. The other listed
        // statuses only show a message. A status not listed here keeps the old text but still gets
        // the new color.
        switch (data.Login.stats)
        {
            case LoginStatus.BadCrenditenals:
                lb_status.text = LocalLang.findTextWithStringId("login_status_login_bad_credentials");
                break;
            case LoginStatus.InvalidUserPass:
                lb_status.text = LocalLang.findTextWithStringId("login_status_login_bad_pass");
                break;
            case LoginStatus.EmailNotResolved:
                lb_status.text = LocalLang.findTextWithStringId("login_status_login_ok");
                GA.EventDesign(EnumClassGAEvent.name(GAEvent.PlayerLoagingFromExistingAccount));
                LoginOrRegisterSuccessfull(data.Login);
                break;
            case LoginStatus.EmailWrong:
                lb_status.text = LocalLang.findTextWithStringId("login_status_login_wrong_email");
                break;
            case LoginStatus.LoginOk:
                lb_status.text = LocalLang.findTextWithStringId("login_status_login_ok");
                GA.EventDesign(EnumClassGAEvent.name(GAEvent.PlayerLoagingFromExistingAccount));
                LoginOrRegisterSuccessfull(data.Login);
                break;
            case LoginStatus.RegisterOk:
                lb_status.text = LocalLang.findTextWithStringId("login_status_login_ok");
                GA.EventDesign(EnumClassGAEvent.name(GAEvent.PlayerNewAccountCreation));
                LoginOrRegisterSuccessfull(data.Login);
                break;
            case LoginStatus.RegisterFailed:
                lb_status.text = LocalLang.findTextWithStringId("login_status_reg_fail");
                break;
            case LoginStatus.RegisterEmailUsed:
                lb_status.text = LocalLang.findTextWithStringId("login_status_reg_email_used");
                break;
            case LoginStatus.RegisterPlayerUsed:
                lb_status.text = LocalLang.findTextWithStringId("login_status_reg_player_used");
                break;
        }
    }

    void ForgotPassResponse(AE.DBOutput data)
    {
        // The raw status is cast to ForgotPassStatus; any value not listed leaves the label as it
        // was.
        switch ((ForgotPassStatus)data.ForgotPass.status)
        {
            case ForgotPassStatus.Notified:
                lb_status.text = LocalLang.findTextWithStringId("login_forgotpass_status_notified");
                lb_status.color = c_success;
                break;
            case ForgotPassStatus.NoPassword:
                lb_status.text = LocalLang.findTextWithStringId("login_forgotpass_status_no_pass");
                lb_status.color = c_failed;
                break;
            case ForgotPassStatus.NoEmailFound:
                lb_status.text = LocalLang.findTextWithStringId("login_forgotpass_status_email_nofound");
                lb_status.color = c_failed;
                break;
        }
    }

    void OnEmailChange(string email)
    {
        UpdateUIOnDataChange();
    }

    void OnPass1Change(string pass1)
    {
        UpdateUIOnDataChange();
    }

    void OnPass2Change(string pass2)
    {
        UpdateUIOnDataChange();
    }

    /// <summary>
    /// Always opens on the Register tab, which also clears the status and revalidates.
    /// </summary>
    public void Show()
    {
        pop.Show();
        UpdateModeUI(Mode.Register);
    }

    public void ButtonClick(LoginPopupButton.Action action)
    {
        switch (action)
        {
            case LoginPopupButton.Action.Login:
                UpdateModeUI(Mode.Login);
                break;
            case LoginPopupButton.Action.Register:
                UpdateModeUI(Mode.Register);
                break;
            case LoginPopupButton.Action.GoLogin:
                Login(input_email.text, input_pass.text, true, OnLoginResponse);
                break;
            case LoginPopupButton.Action.GoRegister:
                Login(input_email.text, input_pass.text, false, OnLoginResponse);
                break;
            // Back from Login returns to the Register tab. Back from Register closes this popup
            // and reopens the "login" chooser popup.
            case LoginPopupButton.Action.Back:
                switch (mode)
                {
                    case Mode.Login: 
                        UpdateModeUI(Mode.Register); 
                        break;
                    case Mode.Register: 
                        pop.Hide(); 
                        AEPopup.GetPopUpByID("login").Show();
                        break;
                }
                break;
            case LoginPopupButton.Action.ForgotPass:
                ForgotPassword();
                break;            
            // HasAccount behaves the same as selecting the Login tab.
            case LoginPopupButton.Action.HasAccount:                
                UpdateModeUI(Mode.Login);
                break;
        }
    }
}
