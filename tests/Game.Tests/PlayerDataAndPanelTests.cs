/*
 * Checks saved player data, preferences and text conversion, along with panel dialogs, localized
 * and version labels and the digit-image number display. Panel tests build PanelManager objects
 * whose dialogs Dialog creates with a popUpId, activate them, and then open, find and close the
 * dialogs by id. The constructor clears the shared player, the server time offset, the main panel
 * manager and the sound settings before every test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerDataAndPanelTests
{
	public PlayerDataAndPanelTests ()
	{
		StandIn.Reset ();
		PlayerInfo.sharedInstance = new PlayerInfo ();
		PlayerInfo.timeDifference = TimeSpan.Zero;
		PanelManager.main = null;
		R.Music = true;
		R.Sfx = true;
	}

	class CountingDialog : PanelDialog
	{
		/// <summary>
		/// Raised by the open and close callbacks, so tests can count how often each dialog was
		/// opened or closed.
		/// </summary>
		public int opened, closed;

		public override void OnOpenned () { opened++; }

		public override void OnClosed () { closed++; }
	}

	static T Dialog<T> (GameObject manager, string id, Transform parent = null) where T : PanelDialog
	{
		// Without a parent, the dialog sits directly under the manager's object; its object is
		// named after its id.
		return Scene.Add<T> (Scene.Object (id, parent ?? manager.transform), d => d.popUpId = id);
	}

	[Fact]
	public void TextWithStringIDShowsTheEnglishTextOfItsIdOrTheIdItself ()
	{
		GameObject go = Scene.Object ("labels");
		Scene.Add<TextWithStringID> (go, t => t.stringId = "lb_continue");
		GameObject other = Scene.Object ("other");
		Scene.Add<TextWithStringID> (other, t => t.stringId = "no_such_id");
		go.SetActive (true);
		other.SetActive (true);
		// lb_continue resolves to the English "Continue", and an unknown id is shown as written;
		// no Text was added, yet each object has one.
		Assert.Equal ("Continue", go.GetComponent<Text> ().text);
		Assert.Equal ("no_such_id", other.GetComponent<Text> ().text);
	}

	[Fact]
	public void VersionTextShowsTheBuildVersion ()
	{
		VersionAsset version = ScriptableObject.CreateInstance<VersionAsset> ();
		version.MajorVersion = 1;
		version.MinorVersion = 4;
		version.Build = 27;
		StandIn.RegisterResource ("version", version);
		GameObject go = Scene.Object ("version");
		Text text = Scene.Add<Text> (go);
		Scene.Add<VersionText> (go);
		go.SetActive (true);
		StandIn.Frame ();
		// Major, minor and build are joined with dots after "Version ".
		Assert.Equal ("Version 1.4.27", text.text);
	}

	static Image[] Digits (UIText number)
	{
		// Only active children are counted, so digit objects the current text does not use are
		// left out.
		return number.transform.Cast<Transform> ().Where (c => c.gameObject.activeSelf).Select (c => c.GetComponent<Image> ()).ToArray ();
	}

	[Fact]
	public void UITextShowsOneColouredImagePerDigitAndRebuildsOnlyOnChange ()
	{
		// Sprites s0 to s9 serve the digits and s10 the decimal point, as "10.5" shows: s1 s0 s10
		// s5.
		Sprite[] sprites = Enumerable.Range (0, 11).Select (i => new Sprite { name = "s" + i }).ToArray ();
		GameObject go = Scene.Object ("number");
		GameObject template = Scene.Object ("digit", go.transform);
		Scene.Add<Image> (template);
		UIText number = Scene.Add<UIText> (go, t => { t.prefab = template; t.sprites = sprites; t.color = Color.red; t.text = "10.5"; });
		go.SetActive (true);
		StandIn.Frame ();
		Assert.Equal (new[] { "s1", "s0", "s10", "s5" }, Digits (number).Select (i => i.sprite.name));
		Assert.All (Digits (number), i => Assert.Equal (Color.red, i.color));

		number.setValue (42);
		StandIn.Frame ();
		Assert.Equal (new[] { "s4", "s2" }, Digits (number).Select (i => i.sprite.name));
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// Under de-DE, 3.5f still shows as 3.50 with a point, so the number text here does not
		// follow the current culture.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo ("de-DE");
		number.setValue (3.5f);
		System.Globalization.CultureInfo.CurrentCulture = culture;
		StandIn.Frame ();
		Image first = Digits (number) [0];
		Assert.Equal (new[] { "s3", "s10", "s5", "s0" }, Digits (number).Select (i => i.sprite.name));
		number.setValue ("3.50");
		StandIn.Frame ();
		// Setting the same text "3.50" keeps the same first digit image, so nothing was rebuilt.
		Assert.Same (first, Digits (number) [0]);
	}

	[Fact]
	public void NetworkErrorPanelHidesOnItsResultAndStopsListeningOnceClosed ()
	{
		GameObject ui = Scene.Object ("ui");
		Scene.Add<PanelManager> (ui);
		UIPanelNetworkError panel = Dialog<UIPanelNetworkError> (ui, "netError");
		ui.SetActive (true);
		// showDialog returns the dialog, activates it and hooks its result handler; a Cancel
		// result hides it and leaves the handler null.
		Assert.Same (panel, PanelManager.main.showDialog ("netError"));
		Assert.True (panel.gameObject.activeSelf);
		Assert.NotNull (panel.OnPanelResult);
		panel.callPanelOnResult (DialogResult.Cancel);
		Assert.False (panel.gameObject.activeSelf);
		Assert.Null (panel.OnPanelResult);
	}

	[Fact]
	public void PanelManagerOpensFindsAndClosesDialogsByIdAndPassesTheirResult ()
	{
		GameObject ui = Scene.Object ("ui");
		Scene.Add<PanelManager> (ui);
		CountingDialog a = Dialog<CountingDialog> (ui, "pm_info");
		CountingDialog other = Dialog<CountingDialog> (ui, "pm_other");
		GameObject ui2 = Scene.Object ("ui2");
		Scene.Add<PanelManager> (ui2);
		CountingDialog b = Dialog<CountingDialog> (ui2, "pm_info", Scene.Object ("group", ui2.transform).transform);
		ui.SetActive (true);
		ui2.SetActive (true);

		// main is the first manager and opens only its own dialog; findAllDialogs returns the
		// first dialog with the id, while showAllDialogs opens every one and returns the last,
		// here b inside its nested group.
		Assert.Same (a, PanelManager.main.showDialog ("pm_info"));
		Assert.Equal (new[] { 1, 0 }, new[] { a.opened, b.opened });
		Assert.Same (a, PanelManager.findAllDialogs ("pm_info"));
		Assert.Same (b, PanelManager.showAllDialogs ("pm_info"));
		Assert.Equal (new[] { 1, 1 }, new[] { a.opened, b.opened });

		DialogResult got = DialogResult.Cancel;
		b.OnPanelResult += r => got = r;
		b.callPanelOnResult (DialogResult.Okay);
		// Okay reaches the handler as OK, so the two names compare equal.
		Assert.Equal (DialogResult.OK, got);

		PanelManager.closeAllDialogs ("pm_info");
		// closeAllDialogs closes every dialog with the id across both managers and leaves other
		// dialogs untouched.
		Assert.False (a.gameObject.activeSelf || b.gameObject.activeSelf);
		Assert.Equal (new[] { 1, 1, 0 }, new[] { a.closed, b.closed, other.closed });
	}

	[Fact]
	public void PlayerInfoSavedAndLoadedKeepsIdsNamesAndSettingsAndAFreshInstallHasNoPlayerId ()
	{
		PlayerInfo fresh = new PlayerInfo ();
		// Loading with nothing saved leaves no valid player id and no valid user info.
		fresh.Load ();
		Assert.False (fresh.IsPlayerIdValid);
		Assert.False (fresh.isUserInfoValid ());

		PlayerInfo info = PlayerInfo.sharedInstance;
		info.playerId = "p-17";
		info.userId = "u-3";
		info.userName = "Aria";
		info.userPass = "secret";
		info.settings.speed = 1;
		info.settings.autoSkip = true;
		// Music is saved off and then switched on, so reading false after Load shows that Load
		// restores it.
		R.Music = false;
		info.Save ();
		R.Music = true;

		PlayerInfo loaded = new PlayerInfo ();
		loaded.Load ();
		Assert.True (loaded.IsPlayerIdValid);
		Assert.Equal (new[] { "p-17", "u-3", "Aria", "secret" }, new string[] { loaded.playerId, loaded.userId, loaded.userName, loaded.userPass });
		Assert.True (loaded.isUserInfoValid ());
		// Speed 1 maps to a time scale of 2.
		Assert.Equal (2f, loaded.getTimeScale ());
		Assert.True (loaded.settings.autoSkip);
		Assert.False (loaded.settings.autoFight);
		Assert.False (R.Music);
		Assert.True (R.Sfx);
	}

	[Fact]
	public void ServerInfoSetsTheServerClock ()
	{
		DateTime server = DateTime.Now.AddHours (-2);
		PlayerInfo.sharedInstance.clientInfo.setServerInfo (new ServerInfo { serverDate = server });
		// Server time follows the given server date, two hours behind the local clock, to within a
		// second.
		Assert.InRange ((PlayerInfo.GetServerTime () - server).TotalSeconds, 0, 1);
	}

	[Fact]
	public void LoginModeIsKeptInThePreferencesAndAccountPreferencesAreRewound ()
	{
		string scene;
		object data;
		// Before any login mode is set, no exit scene is given; after NoLogin, which is stored as
		// its int value, the exit scene is Map.
		R.ExitLoginScene (out scene, out data);
		Assert.Null (scene);
		R.LoggedIn = LoginMode.NoLogin;
		Assert.Equal ((int)LoginMode.NoLogin, UserPrefs.GetIntByKey (UserPrefsKey.LoggedIn));
		R.ExitLoginScene (out scene, out data);
		Assert.Equal ("Map", scene);

		UserPrefs.DeserializeAndSave ("{\"PveBattleAfterMapChange\":1,\"PreviousLoginEmail\":\"a@b.c\"}");
		Assert.Equal (1, UserPrefs.GetIntByKey (UserPrefsKey.PveBattleAfterMapChange));
		// rewind (false) drops PveBattleAfterMapChange but keeps PreviousLoginEmail and the login
		// mode.
		UserPrefs.rewind (false);
		Assert.False (UserPrefs.HasKey (UserPrefsKey.PveBattleAfterMapChange));
		Assert.Equal ("a@b.c", UserPrefs.GetStringByKey (UserPrefsKey.PreviousLoginEmail));
		Assert.Equal (LoginMode.NoLogin, R.LoggedIn);
	}

	[Fact]
	public void ConvertReadsTextOrFallsBackToTheDefault ()
	{
		// Empty and non-numeric text fall back to the default; toBool uses its default only for
		// empty text, as "false" wins over a true default.
		Assert.Equal (new[] { 12, 5, 5 }, new[] { Saga.Utils.Convert.toInt ("12", 5), Saga.Utils.Convert.toInt ("", 5), Saga.Utils.Convert.toInt ("x", 5) });
		Assert.Equal (new[] { 2.5f, 2f }, new[] { Saga.Utils.Convert.toFloat ("2.5"), Saga.Utils.Convert.toFloat (null, 2f) });
		Assert.Equal (new[] { true, false, true }, new[] { Saga.Utils.Convert.toBool ("True"), Saga.Utils.Convert.toBool ("false", true), Saga.Utils.Convert.toBool ("", true) });
	}
}
