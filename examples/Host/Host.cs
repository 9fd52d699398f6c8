// The start: plays Unity's part. It registers the scene builders (what the scene files hold in Unity), loads
// scene 0 and runs frames (a count from the command line, else 600), printing what the game logs; it exits with 1
// when the game logged an error or an exception.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Register has to run before LoadScene, because scene 0 is built by the builder registered
	/// under that index. The frame count comes from int.Parse, so a first argument that is not a
	/// whole number throws before any frame runs.
	/// </summary>
	public static int Main (string[] args)
	{
		Register ();
		UnityEngine.SceneManagement.SceneManager.LoadScene (0);
		StandIn.Frames (args.Length > 0 ? int.Parse (args [0]) : 600);
		// Only log lines that begin with "Error" or "Exception" count. A line "Exception: x" gives
		// exit code 1, while a line starting with any other word leaves it at 0.
		return StandIn.Logs.Exists (l => l.StartsWith ("Error") || l.StartsWith ("Exception")) ? 1 : 0;
	}

	public static void Register ()
	{
		StandIn.RegisterScene (0, "Intro", BuildIntro);
		StandIn.RegisterScene (1, "Login", BuildLogin);
		StandIn.RegisterScene (2, "Map", BuildMap);
	}

	/// <summary>
	/// Every node starts inactive. A root (null parent) stays inactive until its builder activates
	/// it. A child takes the given active state at once but does not wake while its root is
	/// inactive, so each Awake sees the fields set after AddComponent.
	/// </summary>
	static GameObject Node (string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject (name);
		go.SetActive (false);
		if (parent != null) {
			go.transform.SetParent (parent);
			go.SetActive (active);
		}
		return go;
	}

	static TMPro.TextMeshPro Label (string name, Transform parent, string text = "")
	{
		TMPro.TextMeshPro label = Node (name, parent).AddComponent<TMPro.TextMeshPro> ();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Label adds its node as the parent's last child, so that child is the label just made. The
	/// button therefore sits on the same object as the TextMeshPro that shows its name. The parent
	/// must not be null.
	/// </summary>
	static T Button<T> (string name, Transform parent) where T : AE.Button
	{
		Label (name, parent, name);
		return parent.GetChild (parent.childCount - 1).gameObject.AddComponent<T> ();
	}

	static AEInputField Input (string name, Transform parent)
	{
		return Node (name, parent).AddComponent<AEInputField> ();
	}

	// an AEPopup whose content (its children) starts hidden
	static GameObject Popup (string id, Transform parent)
	{
		// The id is set while the scene root is still inactive, so AEPopup.Awake finds it filled
		// in when it files the popup under that id.
		GameObject go = Node (id, parent);
		go.AddComponent<AEPopup> ().id = id;
		return go;
	}

	/// <summary>
	/// Only the children go inactive; the popup object itself stays active, and AEPopup.Show turns
	/// the children back on.
	/// </summary>
	static void Hidden (GameObject popup)
	{
		foreach (Transform child in popup.transform) {
			child.gameObject.SetActive (false);
		}
	}

	public static void BuildIntro ()
	{
		GameObject root = Node ("Intro", null);
		SceneIntro intro = root.AddComponent<SceneIntro> ();
		intro.timePerFrame = 1.5f;
		intro.frames = new CanvasGroup[2];
		for (int i = 0; i < intro.frames.Length; i++) {
			intro.frames [i] = Node ("Frame" + (i + 1), root.transform).AddComponent<CanvasGroup> ();
			// Both frames start fully transparent, and activating the root last lets SceneIntro
			// wake with its two frames already assigned.
			intro.frames [i].alpha = 0;
		}
		root.SetActive (true);
	}

	public static void BuildLogin ()
	{
		Transform root = Node ("Login", null).transform;

		GameObject loading = Node ("LoadingScreen", root);
		GameObject update = Node ("UpdateRequired", loading.transform, false);
		Label ("Text", update.transform, "Update required");
		LoadingScreen screen = loading.AddComponent<LoadingScreen> ();
		screen.screen = loading.AddComponent<CanvasGroup> ();
		screen.updateRequired = update;

		GameObject services = Node ("Services", root);
		services.AddComponent<InternetReachabilityVerifier> ();
		services.AddComponent<GoogleAnaliticsComponent> ();
		services.AddComponent<AssetBundleHolder> ();
		// Music is a root object of its own, not under Login, and is activated at once, so its
		// AESoundManager wakes before the Login tree. DontDestroyOnLoad in that Awake acts on root
		// objects, which this is.
		GameObject music = Node ("Music", null);
		music.AddComponent<AESoundManager> ().music = new[] { new AudioClip { name = "menu" } };
		music.SetActive (true);

		GameObject panels = Node ("Panels", root);
		panels.AddComponent<PanelManager> ();
		// Both panels start inactive; the network-error one carries the same popUpId that
		// SagaRequestHandler holds.
		Node ("RequestWait", panels.transform, false).AddComponent<PanelDialog> ().popUpId = "request_wait";
		Node ("NetworkError", panels.transform, false).AddComponent<UIPanelNetworkError> ().popUpId = SagaRequestHandler.NetworkErrorPopUpId;
		// The PanelPopUpHelper is added to the panels object here and handed to the monitor. Its
		// popUpId is set on the next line through GetComponent, which returns that same helper.
		Node ("RequestMonitor", root).AddComponent<UIRequestMonitor> ().panel = panels.AddComponent<PanelPopUpHelper> ();
		panels.GetComponent<PanelPopUpHelper> ().popUpId = "request_wait";

		GameObject requests = Node ("Requests", root);
		// Because it is created inactive, the item does not wake as a row of its own while it
		// serves as the spawner's prefab.
		GameObject item = Node ("Item", requests.transform, false);
		UIPanelRequestsItem requestItem = item.AddComponent<UIPanelRequestsItem> ();
		requestItem.textTitle = Node ("Title", item.transform).AddComponent<Text> ();
		requestItem.objectCheckbox = Node ("Checkbox", item.transform);
		UISpawner spawner = requests.AddComponent<UISpawner> ();
		spawner.prefab = item;
		requests.AddComponent<UIPanelRequests> ().spawner = spawner;

		GameObject sceneObject = Node ("SceneLogin", root);
		GameObject abPanel = Node ("AssetBundles", sceneObject.transform);
		SceneLogin scene = sceneObject.AddComponent<SceneLogin> ();
		scene.ab_panel = abPanel;
		scene.ab_progress = abPanel.AddComponent<AEProgressBar> ();
		scene.ab_progress.fill = Node ("Fill", abPanel.transform).AddComponent<Image> ();
		scene.ab_lb_progress = Label ("Progress", abPanel.transform);
		LoginButton restart = Button<LoginButton> ("Restart", abPanel.transform);
		restart.action = LoginButton.Action.Restart;
		scene.bt_restart = restart;

		GameObject login = Popup ("login", root);
		Button<LoginButton> ("Guest", login.transform).action = LoginButton.Action.LoginAsGuest;
		Button<LoginButton> ("Account", login.transform).action = LoginButton.Action.LoginGoogleAccount;
		Hidden (login);

		GameObject account = Popup ("login_account", root);
		LoginPopup popup = account.AddComponent<LoginPopup> ();
		popup.lb_status = Label ("Status", account.transform);
		popup.input_email = Input ("Email", account.transform);
		popup.input_pass = Input ("Password", account.transform);
		popup.panel_login = Node ("PanelLogin", account.transform);
		popup.panel_register = Node ("PanelRegister", account.transform);
		popup.input_pass_conf = Input ("PasswordAgain", popup.panel_register.transform);
		popup.bt_go_login = Button<LoginPopupButton> ("GoLogin", popup.panel_login.transform);
		popup.bt_go_login.action = LoginPopupButton.Action.GoLogin;
		Button<LoginPopupButton> ("ForgotPass", popup.panel_login.transform).action = LoginPopupButton.Action.ForgotPass;
		popup.bt_go_register = Button<LoginPopupButton> ("GoRegister", popup.panel_register.transform);
		popup.bt_go_register.action = LoginPopupButton.Action.GoRegister;
		Button<LoginPopupButton> ("HasAccount", popup.panel_register.transform).action = LoginPopupButton.Action.HasAccount;
		popup.bt_login = Button<LoginPopupButton> ("Login", account.transform);
		popup.bt_login.action = LoginPopupButton.Action.Login;
		popup.bt_register = Button<LoginPopupButton> ("Register", account.transform);
		popup.bt_register.action = LoginPopupButton.Action.Register;
		Button<LoginPopupButton> ("Back", account.transform).action = LoginPopupButton.Action.Back;
		popup.c_success = Color.green;
		popup.c_failed = Color.red;
		Hidden (account);

		GameObject result = Popup ("login_result", root);
		LoginResultPopup resultPopup = result.AddComponent<LoginResultPopup> ();
		resultPopup.lb_title = Label ("Title", result.transform);
		resultPopup.lb_desc = Label ("Description", result.transform);
		Button<LoginResultPopupButton> ("Dismiss", result.transform).action = LoginResultPopupButton.Action.Dismiss;
		// The children of result are Title, Description and Dismiss in that order, so child 2 is
		// the Dismiss button's label. Adding a child before Dismiss would make this pick the wrong
		// text.
		resultPopup.lb_bt_txt = result.transform.GetChild (2).GetComponent<TMPro.TextMeshPro> ();
		Hidden (result);

		GameObject bound = Popup ("login_bound_other", root);
		bound.AddComponent<LoginGIDBoundOtherPopup> ();
		Button<LoginGIDBoundOtherPopupButton> ("UseGoogleAccount", bound.transform).action = LoginGIDBoundOtherPopupButton.Action.UseGoogleAccount;
		Button<LoginGIDBoundOtherPopupButton> ("ContinueWithCurrent", bound.transform).action = LoginGIDBoundOtherPopupButton.Action.ContinueWithCurrent;
		Hidden (bound);

		// Activating the Login root last wakes every component below it at once, after all
		// references and ids above are set.
		root.gameObject.SetActive (true);
	}

	public static void BuildMap ()
	{
		// The Map scene is a single empty active root.
		Node ("Map", null).SetActive (true);
	}
}
