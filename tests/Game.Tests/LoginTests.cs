/*
 * Loads the login scene through UnityEngine's SceneManager and drives it frame by frame against
 * GameServer, whose fields each test sets to shape its replies: clock offset, versions, bundles,
 * players and accounts. Helpers find objects by name, press AE.Button components, read whether a
 * popup's first child is active and fill in the e-mail form. Loads of Intro (index 0) and Map
 * (index 2) are counted, and most tests end by waiting for one of them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The login scene as the host builds it, against the game-server stand-in.
public class LoginTests
{
	/// <summary>
	/// Load counts for scenes 0 and 2, raised by the callbacks registered in the constructor.
	/// </summary>
	int introLoads, mapLoads;

	public LoginTests ()
	{
		StandIn.Reset ();
		GameServer.Reset ();
		PlayerInfo.sharedInstance = new PlayerInfo ();
		// SceneLogin keeps apConfigsReceived in a private static, so it is reset through
		// reflection; a true value left by an earlier test would carry into the next.
		typeof(SceneLogin).GetField ("apConfigsReceived", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, false);
		Host.Register ();
		StandIn.RegisterScene (0, "Intro", () => introLoads++);
		StandIn.RegisterScene (2, "Map", () => mapLoads++);
	}

	static void Start ()
	{
		// Scene 1 is the login scene in these tests; the frame after loading lets it start.
		UnityEngine.SceneManagement.SceneManager.LoadScene (1);
		StandIn.Frame ();
	}

	static void Until (Func<bool> done)
	{
		// Stops after 600 frames and then fails on the final check, so a condition that is never
		// met ends the test instead of looping forever.
		for (int i = 0; i < 600 && !done (); i++) {
			StandIn.Frame ();
		}
		Assert.True (done ());
	}

	static Transform Find (Transform t, string name)
	{
		// Depth-first search that checks the node itself before its children and returns the first
		// match, or null when no object has that name.
		if (t.name == name) {
			return t;
		}
		foreach (Transform child in t) {
			Transform found = Find (child, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	static void Click (Component root, string button)
	{
		// The click passes null event data; a missing button name makes Find return null and this
		// line throw.
		Find (root.transform, button).GetComponent<AE.Button> ().OnPointerClick (null);
	}

	static bool Shown (string popup)
	{
		// A popup counts as shown when its first child is active, not when the popup object itself
		// is.
		return AEPopup.GetPopUpByID (popup).transform.GetChild (0).gameObject.activeSelf;
	}

	static void Type (LoginPopup popup, string email, string pass, string again)
	{
		popup.input_email.text = email;
		popup.input_pass.text = pass;
		popup.input_pass_conf.text = again;
	}

	[Fact]
	public void FirstStartLogsTheClockDifferenceSyncsBundlesThenShowsTheLoginPopup ()
	{
		// With the server clock an hour behind, the logged difference starts with 01:00:0.
		GameServer.clockOffset = TimeSpan.FromHours (-1);
		Start ();
		SceneLogin scene = SceneLogin.self;
		Until (() => scene.ab_panel.activeSelf);
		Assert.Contains (StandIn.Logs, l => l.StartsWith ("Log: TIME DIFFERRENCE: 01:00:0"));
		Assert.Contains ("revive_gems", PlayerPrefs.GetString ("balance"));
		// The progress text goes from checking, to 50% with the bar at 0.5 one frame later, to up
		// to date two frames after that; the login popup appears only after one more second.
		Assert.Equal ("Checking resources...", scene.ab_lb_progress.text);
		StandIn.Frame ();
		Assert.Equal ("Downloading resources... 50%", scene.ab_lb_progress.text);
		Assert.Equal (0.5f, scene.ab_progress.Progress);
		StandIn.Frames (2);
		Assert.Equal ("Resources are up to date", scene.ab_lb_progress.text);
		Assert.False (Shown ("login"));
		StandIn.Run (1);
		Assert.True (Shown ("login"));
	}

	// the client is 1.0.0
	[Theory]
	[InlineData (1, 1, true)]
	[InlineData (0, 5, false)]
	public void AnOutdatedVersionShowsUpdateRequiredAndGoesNoFurther (int major, int minor, bool outdated)
	{
		GameServer.majorVersion = major;
		GameServer.minorVersion = minor;
		Start ();
		StandIn.Run (2);
		// When the version is outdated, the update screen shows and neither the bundle panel nor
		// the login popup does; otherwise the bundle panel is showing.
		Assert.Equal (outdated, LoadingScreen.Instance.updateRequired.activeSelf);
		Assert.Equal (outdated, !SceneLogin.self.ab_panel.activeSelf && !Shown ("login"));
	}

	[Fact]
	public void ABundleErrorShowsTheErrorFadesInRestartAndRestartLoadsSceneZero ()
	{
		Start ();
		SceneLogin scene = SceneLogin.self;
		TMPro.TMP_Text restart = scene.bt_restart.GetComponent<TMPro.TMP_Text> ();
		Until (() => scene.ab_panel.activeSelf);
		// Changing bundle 2's entry after the panel has opened makes its download fail over the
		// next frames.
		GameServer.bundles [2] = 2;
		StandIn.Frames (2);
		Assert.Equal ("Asset bundle 2 (v1) could not be downloaded", scene.ab_lb_progress.text);
		Assert.Equal (Color.red, scene.ab_lb_progress.color);
		Assert.Equal (0, restart.color.a);
		// The restart text is invisible when the error appears and fully opaque 2.1 s later;
		// clicking it then loads scene 0.
		StandIn.Run (2.1f);
		Assert.Equal (1, restart.color.a);
		scene.bt_restart.OnPointerClick (null);
		StandIn.Run (1);
		Assert.Equal (1, introLoads);
	}

	[Fact]
	public void LoadingLoginAgainKeepsTheOneMusicManagerPlaying ()
	{
		Start ();
		Until (() => Shown ("login"));
		AESoundManager music = AESoundManager.Instance;
		Start ();
		Until (() => Shown ("login"));
		// The second load reuses the first AESoundManager, and its music keeps playing.
		Assert.Same (music, AESoundManager.Instance);
		Assert.True (music.GetComponent<AudioSource> ().isPlaying);
	}

	[Fact]
	public void GuestRegistersANewPlayerAndTheNextStartGoesStraightToTheMap ()
	{
		Start ();
		Until (() => Shown ("login"));
		Click (AEPopup.GetPopUpByID ("login"), "Guest");
		Until (() => mapLoads == 1);
		// The first guest gets player p1 named Guest1 and user u1, and the user id is stored in
		// UserPrefs.
		Assert.Equal ("Guest1", GameServer.players ["p1"].name);
		Assert.Equal ("p1", (string)PlayerInfo.sharedInstance.playerId);
		Assert.Equal ("u1", UserPrefs.GetStringByKey (UserPrefsKey.UserId));

		// A fresh PlayerInfo means the next start has only saved data to go on; it skips the
		// popup, reaches Map and creates no second server player.
		PlayerInfo.sharedInstance = new PlayerInfo ();
		Start ();
		StandIn.Run (1);
		Assert.False (Shown ("login"));
		Until (() => mapLoads == 2);
		Assert.Equal ("p1", (string)PlayerInfo.sharedInstance.playerId);
		Assert.Single (GameServer.players);
	}

	[Fact]
	public void EmailPopupChecksItsInputRegistersRejectsAWrongPasswordAndResetsPasswords ()
	{
		GameServer.accounts ["bob@mail.com"] = new GameServer.Account { password = "right1", playerId = "p9" };
		Start ();
		Until (() => Shown ("login"));
		Click (AEPopup.GetPopUpByID ("login"), "Account");
		LoginPopup popup = LoginPopup.self;
		UIPanelRequests requests = Find (popup.transform.parent, "Requests").GetComponent<UIPanelRequests> ();
		Assert.True (popup.panel_register.activeSelf);
		Assert.False (popup.panel_login.activeSelf);

		Type (popup, "bob", "abc", "abd");
		Click (popup, "GoRegister");
		// All three checks fail together and each message gets its own line; nothing reaches the
		// Requests panel.
		Assert.Equal ("-The e-mail address is not valid\n-The password needs at least 5 characters\n-The passwords do not match\n", popup.lb_status.text);
		Assert.Empty (requests.items);

		Click (popup, "Login");
		Type (popup, "bob@mail.com", "wrong1", "");
		Click (popup, "GoLogin");
		StandIn.Frame ();
		Assert.Equal ("Wrong password", popup.lb_status.text);
		Assert.Equal (popup.c_failed, popup.lb_status.color);

		Click (popup, "ForgotPass");
		StandIn.Frame ();
		Assert.Equal ("We sent you an e-mail to reset your password", popup.lb_status.text);
		popup.input_email.text = "nobody@mail.com";
		Click (popup, "ForgotPass");
		StandIn.Frame ();
		Assert.Equal ("No account has this e-mail address", popup.lb_status.text);

		Click (popup, "Register");
		Type (popup, "ann@mail.com", "secret1", "secret1");
		Click (popup, "GoRegister");
		Until (() => mapLoads == 1);
		// The user name is the part of the address before the at sign ("ann"), and the login mode
		// becomes AccountGoogle.
		Assert.Equal ("secret1", GameServer.accounts ["ann@mail.com"].password);
		Assert.Equal ("ann", (string)PlayerInfo.sharedInstance.userName);
		Assert.Equal (LoginMode.AccountGoogle, R.LoggedIn);
	}

	[Fact]
	public void ResultPopupShowsNewOrReturningTextsAndBoundPopupAnswersItsCallback ()
	{
		Host.BuildLogin ();
		LoginResultPopup result = LoginResultPopup.self;
		result.Show (true);
		Assert.Equal (new[] { "Welcome!", "Your account is ready. Your progress is now saved on it.", "Play" },
			new[] { result.lb_title.text, result.lb_desc.text, result.lb_bt_txt.text });
		result.Show (false);
		Assert.Equal (new[] { "Welcome back!", "Continue" }, new[] { result.lb_title.text, result.lb_bt_txt.text });
		Assert.True (Shown ("login_result"));
		Click (result, "Dismiss");
		Assert.False (Shown ("login_result"));

		List<bool> answers = new List<bool> ();
		LoginGIDBoundOtherPopup bound = LoginGIDBoundOtherPopup.self;
		// Show takes the answer callback; UseGoogleAccount answers false, ContinueWithCurrent
		// answers true, and the popup ends up closed.
		bound.Show (answers.Add);
		Click (bound, "UseGoogleAccount");
		bound.Show (answers.Add);
		Click (bound, "ContinueWithCurrent");
		Assert.Equal (new[] { false, true }, answers);
		Assert.False (Shown ("login_bound_other"));
	}

	[Fact]
	public void RequestMonitorShowsItsPanelWhileARequestRunsAndTheRequestsPanelListsIt ()
	{
		Host.BuildLogin ();
		StandIn.Frame ();
		// Sending one GetBalance request shows request_wait and adds a SagaRequest row at index 1;
		// one frame later the wait panel hides and the row is gone.
		AE.UnifiedRequest.Instance.AppendRequest (AE.RequestMode.GetBalance).Send (null);
		GameObject wait = PanelManager.findAllDialogs ("request_wait").gameObject;
		Transform list = Find (SceneLogin.self.transform.parent, "Requests");
		Assert.True (wait.activeSelf);
		Assert.Equal ("SagaRequest", list.GetChild (1).GetComponent<UIPanelRequestsItem> ().textTitle.text);
		StandIn.Frame ();
		Assert.False (wait.activeSelf);
		Assert.Equal (1, list.childCount);
	}
}
