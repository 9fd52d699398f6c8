/*
 * Boots the login scene. Awake sets app settings, refreshes localization and loads the player.
 * Start polls until the reachability singleton exists, then sends one batched request. The
 * response updates the balance, asset bundle versions and clock offset, then checks the version. A
 * current build syncs asset bundles with a progress panel. After that the scene either opens the
 * login chooser or loads the Map scene; the guest path registers placeholder credentials first.
 */
using UnityEngine;
using Saga.Database;
using Saga.Security;
using UnityEngine.SceneManagement;
using AEJSON;

public class SceneLogin : MonoBehaviour
{
    public GameObject ab_panel;
    public AEProgressBar ab_progress;
    public TMPro.TextMeshPro ab_lb_progress;
    public AE.Button bt_restart;

    public bool debug_reset_asset_bundles = false;

    public static SceneLogin self = null;
    bool restartButtonFadeIn = false;

    static bool playedIntroGarraTor;

    /// <summary>
    /// Static, so it survives reloads of this scene, including Restart. The asset bundle
    /// configuration is requested only until the first response arrives.
    /// </summary>
    static bool apConfigsReceived = false;

    void Awake()
    {
        AE.Utils.print(" =========================>>>>>>> Scene Login! "+Application.dataPath);
        self = this;
        // Starts the restart button hidden; only AssetBundle_OnError fades it in.
        AE.Utils.FadeRecursive(bt_restart.transform, false, 0, 0, true);
        
        // These Instance getters are read only for their side effects; the locals are not read
        // again.
        AdsManager adsManager = AdsManager.Instance;
        InternetReachabilityVerifier reachabilityVerifier = InternetReachabilityVerifier.Instance;
        AE.TweenEngine tweenEngine = AE.TweenEngine.Instance;
        AssetBundleHolder assetBundleHolder = AssetBundleHolder.Instance;

		R.InputEnabled = true;

        ab_panel.SetActive(false);

        R.timeMilisSinceEnterLoginScene = AE.Utils.Miliseconds;
        Application.targetFrameRate = 30;
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //###################################
        //ao fazer logout manter a bandeirinha certa
        LanguageAsset.UnloadInstance();
        AELocalizedTextView.RefreshAll();
        //###################################

        PlayerInfo.sharedInstance.Load();
    }

    void Start()
    {
		LoadingScreen.Instance.Show(LoadingScreen.Mode.White, LoadingScreen.TransitionMode.FadeOut);
        
		// Polls every 0.1 s. SendFirstRequestDelayed cancels the repeat once the reachability
		// singleton is non-null, so the request goes out once.
		InvokeRepeating("SendFirstRequestDelayed", 0.1f, 0.1f);
    }

    void OnDestroy()
    {
        self = null;
    }

    void SendFirstRequestDelayed()
    {

		if (InternetReachabilityVerifier.Instance == null)
            return;
        CancelInvoke("SendFirstRequestDelayed");

        //Send Login + LoginDone + ServerInfo + GC + GF + PlayerData + Balance
        
        AE.UnifiedRequest.Instance.Options &= ~SagaRequest.Options.Cache;
        AE.UnifiedRequest.Instance.AppendRequest(AE.RequestMode.GetServerInfo);

        if (! apConfigsReceived)
        { 
            AE.UnifiedRequest.Instance.AppendRequest(AE.RequestMode.AssetBundle);
           
        }
			
        // 12 × 3600 × 1000 = 43,200,000 ms. A last request 13 h ago (46,800,000 ms) triggers
        // GetBalance. The stamp is saved before sending, so the next attempt waits 12 hours
        // whatever the response.
        if (AE.Utils.Miliseconds - UserPrefs.GetLongByKey(UserPrefsKey.BalanceRequestTimeMilisecounds) > 12 /*12 hours*/ * 3600 * 1000)
        {
            UserPrefs.SetLongWithKey(UserPrefsKey.BalanceRequestTimeMilisecounds, AE.Utils.Miliseconds);
            AE.UnifiedRequest.Instance.AppendRequest(AE.RequestMode.GetBalance);
        }
        
        // Every request appended above goes out in one send, and OnReceiveServerInfo handles the
        // reply.
        AE.UnifiedRequest.Instance.Send(OnReceiveServerInfo);
         
    }
    
    void OnReceiveServerInfo(AE.DBOutput data)
    {
        // Balance arrives as a JSON string; its "data" array updates BalanceFile, which is then
        // saved.
        if (data.Balance != null && data.Balance.Length > 0)
        {
            BalanceFile.Instance.Update(JSONNode.Parse(data.Balance)["data"].AsArray);
            BalanceFile.Instance.Save();
        }

        // The flag is set even when Configurations is missing, so the asset bundle configuration
        // is not requested again in this process.
        if (!apConfigsReceived)
        {
            apConfigsReceived = true;

			if (data.Configurations != null && !string.IsNullOrEmpty(data.Configurations.assetBundlesVersion))
            {
                // The version JSON becomes an int-to-int dictionary handed to
                // AssetBundleVersionManager.
                AssetBundleVersionManager.Instance.ServerUpdate(JSONDeserializer.Deserialize< System.Collections.Generic.Dictionary<int, int> >(JSON.Parse(data.Configurations.assetBundlesVersion)));
            }
        }

        ServerInfo info = data.ServerInfoResponse;
        if (info != null)
        {
            System.DateTime serverTime = info.serverDate;
            System.DateTime clientTime = System.DateTime.Now;

            // Log the time...
            GameConsole.LogFormat("SERVER TIME: {0}", serverTime.ToString("u"));
            GameConsole.LogFormat("CLIENT TIME: {0}", clientTime.ToString("u"));

            // Log the difference
            System.TimeSpan earthTimeDiff = clientTime - serverTime;
            PlayerInfo.timeDifference = earthTimeDiff;
            PlayerInfo.timeInitial = System.DateTime.Now;
            GameConsole.LogFormat("TIME DIFFERRENCE: {0}", earthTimeDiff.ToString());
            
			VersionAsset version = Resources.Load<VersionAsset>("version");
            if (version != null)
            {
                // Compares major, then minor, then build. The local build passes when it is equal
                // to or newer than the server's. Local 1.4.0 against server 1.3.9 passes on minor;
                // local 1.3.8 against 1.3.9 fails on build and shows the update screen.
                if (version.MajorVersion > info.majorVersion || (version.MajorVersion == info.majorVersion && (version.MinorVersion > info.minorVersion || (version.MinorVersion == info.minorVersion && version.Build >= info.revision))))
                {
                    Debug.LogFormat("Current version: {0}.{1}.{2}", version.MajorVersion, version.MinorVersion, version.Build);
                    Debug.LogFormat("Avaible version: {0}.{1}.{2}", info.majorVersion, info.minorVersion, info.revision);
                    OnVersionSuccess();
                }
                else
                {
                    AE.Utils.printFormat("Bad Version : {0}", info.ToJSON.ToString());
                    LoadingScreen.Instance.ShowUpdateRequired();
                }
            }
            else
            {
                // Without a bundled version asset the login flow goes no further than this log.
                AE.Utils.printFormat("Bad Version : {0}", info.ToJSON.ToString());
            }
        }
        else
        {
            AE.Utils.printFormat("SERVER INFO IS NULL");
        }
    }

    void OnVersionSuccess()
    {
        GoogleAnaliticsComponent.Instance.LogEvent("version", "game_version", PlayerInfo.sharedInstance.BuildVersion, 0);
		LoadingScreen.Instance.Hide(LoadingScreen.Mode.White, LoadingScreen.TransitionMode.FadeIn);

		// Sync drives the four AssetBundle_ callbacks below.
		AssetBundleHolder.Instance.Sync(AssetBundle_OnStart, AssetBundle_OnProgress, AssetBundle_OnError, AssetBundle_OnComplete);
		
    }

    void AssetBundle_OnStart()
    {
        ab_panel.SetActive(true);
        ab_lb_progress.text = LocalLang.findTextWithStringId("ab_verify");
        ab_progress.Progress = 0;
    }

    void AssetBundle_OnProgress(string status, float progress)
    { 
        // Set on every progress tick, so a later tick replaces the red set by AssetBundle_OnError.
        ab_lb_progress.color = AE.Mathg.ColorIntToFloat(255, 219, 161, 255);
        ab_progress.Progress = progress;
        // Progress from 0 to 1 becomes a clamped percentage rounded up: 0.423 shows 43.
        ab_lb_progress.text = string.Format(LocalLang.findTextWithStringId("ab_dl"), Mathf.CeilToInt(Mathf.Clamp(progress * 100, 0, 100)));
    }

    void AssetBundle_OnError(string error)
    {
        ab_lb_progress.color = Color.red;
        ab_lb_progress.text = error;
        // The flag makes repeated errors fade the restart button in only once.
        if (!restartButtonFadeIn)
        {
            restartButtonFadeIn = true;
            AE.Utils.FadeRecursive(bt_restart.transform, true, 0.5f, 1.5f, true);
        }
    }

    void AssetBundle_OnComplete()
    {
        ab_lb_progress.text = LocalLang.findTextWithStringId("ab_res_sync");
        bt_restart.gameObject.SetActive(false);
        // Waits one fadeTime before choosing the next screen.
        Invoke("OnAssetBundlesSynced", LoadingScreen.fadeTime);
    }

    void OnAssetBundlesSynced()
    {
        if (R.Music)
        {
            AESoundManager.Instance.PlayMusic(0);
        }

        AE.Utils.FadeRecursive(ab_panel.transform, false, 0.5f, 0, true);

        // The stored login mode decides the path: Loading opens the chooser popup, and any other
        // mode fades and loads the map.
        LoginMode mode = (LoginMode)UserPrefs.GetIntByKey(UserPrefsKey.LoggedIn);
        AE.Utils.print("LOGIN MODE : " + mode);

        if (mode == LoginMode.Loading)
        {
            AEPopup.GetPopUpByID("login").Show();
        }
        else
        {
            LoadingScreen.Instance.Show(LoadingScreen.Mode.White, LoadingScreen.TransitionMode.FadeIn);
            Invoke("GoMap", LoadingScreen.fadeTime + 0.1f);
        }
    }

    /// <summary>
    /// A valid existing player id skips the server and loads the map. Otherwise it rewinds
    /// UserPrefs and sends LoginRegister with fixed placeholder fields; OnRegister stores the
    /// identity that comes back.
    /// </summary>
    public void Register()
    {
        AE.Utils.print("Register");

        if (PlayerInfo.sharedInstance.IsPlayerIdValid)
        {
            LoadingScreen.Instance.Show(LoadingScreen.Mode.White, LoadingScreen.TransitionMode.FadeIn);
            Invoke("GoMap", LoadingScreen.fadeTime);
        }
        else
        {
            UserPrefs.rewind(true);
            
            AE.UnifiedRequest.Instance.Options &= ~SagaRequest.Options.Cache;
            AE.UnifiedRequest.Instance.AppendRequest(AE.RequestMode.LoginRegister);
            AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.Name, "name");
            AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.UserPassword, "pass");
            AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.Email, "email");
            AE.UnifiedRequest.Instance.AppendInputField(AE.InputParam.Promotional, false); 
            AE.UnifiedRequest.Instance.Send(OnRegister);
        }
    }

    void OnRegister(AE.DBOutput data)
    {
        PlayerInfo.sharedInstance.userName = data.Register.UserName;
        PlayerInfo.sharedInstance.playerId = data.Register.PlayerId;
        PlayerInfo.sharedInstance.userId = data.Register.UserId;
        PlayerInfo.sharedInstance.Save();

        GA.EventDesign(EnumClassGAEvent.name(GAEvent.PlayerNewAccountCreation));
        LoadingScreen.Instance.Show(LoadingScreen.Mode.White, LoadingScreen.TransitionMode.FadeIn);
        Invoke("GoMap", LoadingScreen.fadeTime + 0.1f);
    }

    /// <summary>
    /// Also called by LoginPopup. It stamps the map load start and initialises PlayerData before
    /// loading the "Map" scene.
    /// </summary>
    public void GoMap()
    {
        MapIScene.timeSinceStartLoadingMap = AE.Utils.Miliseconds;
        AE.Utils.print(" =========================>>>>>>> GoMap!");
        AE.PlayerData.Init();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Map");
    }

    public void ButtonClick(LoginButton.Action action)
    {
        switch (action)
        {
            // The guest path marks NoLogin, hides the chooser and starts the fade before Register,
            // which may show the fade again.
            case LoginButton.Action.LoginAsGuest:
                R.LoggedIn = LoginMode.NoLogin;
                AEPopup.GetPopUpByID("login").Hide();
                LoadingScreen.Instance.Show(LoadingScreen.Mode.White, LoadingScreen.TransitionMode.FadeIn);
                Register();
                break;
            case LoginButton.Action.LoginGoogleAccount:
                AEPopup.GetPopUpByID("login").Hide();
                LoginPopup.self.Show();
                break;
            // Stops the bundle sync, then reloads the first scene in the build just after
            // fadeTime.
            case LoginButton.Action.Restart:
                AssetBundleHolder.Instance.Stop();
                Invoke("Restart", LoadingScreen.fadeTime + 0.02f);
                break;
        }
    }

    void Restart()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }
}
