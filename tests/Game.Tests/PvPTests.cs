using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PvPTests : IDisposable
{
	GameObject ui;

	public PvPTests ()
	{
		StandIn.Reset ();
		WarpClient.ResetZone ();
		AppWarpConnection.Instance = null;
		PanelManager.main = null;
		PlayerInfo.sharedInstance = new PlayerInfo ();
	}

	public void Dispose ()
	{
		// PanelManager keeps its managers until they are destroyed
		if (ui) {
			UnityEngine.Object.Destroy (ui);
			StandIn.Frame ();
		}
	}

	// What the opponent's client is told: "method:text" (a chat message or the user named).
	public class Heard : DispatchProxy
	{
		public List<string> calls = new List<string> ();

		protected override object Invoke (MethodInfo method, object[] args)
		{
			ChatEvent chat = args [0] as ChatEvent;
			calls.Add (method.Name + ":" + (chat != null ? chat.getMessage () : args.OfType<string> ().FirstOrDefault ()));
			return null;
		}
	}

	static WarpClient Opponent (string name, out Heard heard)
	{
		WarpClient rival = new WarpClient ();
		NotifyListener listener = DispatchProxy.Create<NotifyListener, Heard> ();
		heard = (Heard)(object)listener;
		rival.AddNotificationListener (listener);
		rival.Connect (name);
		return rival;
	}

	// The "_appwarp" prefab as the host registers it, instantiated by AppWarpConnection.Init.
	static AppWarpConnection Warp (string apiKey = "key", Action<GameObject> before = null)
	{
		GameObject prefab = Scene.Object ("_appwarp");
		if (before != null) {
			before (prefab);
		}
		Scene.Add<AppWarpConnection> (prefab, a => { a.apiKey = apiKey; a.secretKey = "secret"; });
		StandIn.RegisterResource ("_appwarp", prefab);
		prefab.SetActive (true);
		AppWarpConnection.Init ();
		return AppWarpConnection.Instance;
	}

	static AppWarpConnection Connected (string name)
	{
		AppWarpConnection warp = Warp ();
		warp.Connect (name, null);
		StandIn.Frame ();
		return warp;
	}

	static T Dialog<T> (GameObject parent, string id) where T : PanelDialog
	{
		return Scene.Add<T> (Scene.Object (id, parent.transform), d => d.popUpId = id);
	}

	static Text Label (GameObject parent)
	{
		return Scene.Add<Text> (Scene.Object ("label", parent.transform));
	}

	static UIPanelMatchmakingPlayerAvatar Avatar (GameObject parent)
	{
		GameObject go = Scene.Object ("avatar", parent.transform);
		go.SetActive (true);
		return Scene.Add<UIPanelMatchmakingPlayerAvatar> (go, a => { a.textName = Label (go); a.textLevel = Label (go); a.readyMark = Scene.Object ("ready", go.transform); });
	}

	[Fact]
	public void AppWarpConnectionInitialisesConnectsAndDeliversRoomResultsAndChat ()
	{
		Warp ("");
		Assert.Null (WarpClient.GetInstance ());
		Assert.Contains ("Error: App warp not initialized [error:4]!", StandIn.Logs);
		AppWarpConnection.Instance = null;
		AppWarpConnection warp = Warp ();
		Assert.NotNull (WarpClient.GetInstance ());

		List<string> got = new List<string> ();
		void connected (bool ok) => got.Add ("connect " + ok);
		Heard heard;
		WarpClient rival = Opponent ("bob", out heard);
		warp.Connect ("bob", connected);
		StandIn.Frame ();
		warp.Connect ("ann", connected);
		warp.CreateRoom ("duel", "ann", 2, new Dictionary<string, object> { { "name1", "Ann" } }, (ok, id) => got.Add ("create " + id));
		StandIn.Frame ();
		warp.SubscribeRoom ("1", (ok, id) => got.Add ("subscribe " + id));
		warp.JoinRoom ("1", (ok, id) => got.Add ("join " + id));
		rival.SubscribeRoom ("1");
		rival.JoinRoom ("1");
		warp.OnUserUpdatedProperties += (id, user, props) => got.Add ("updated by " + user + " " + props ["name2"]);
		warp.OnChatReceiver += (message, sender) => got.Add ("chat " + sender + " " + message);
		rival.UpdateRoomProperties ("1", new Dictionary<string, object> { { "name2", "Bob" } }, null);
		rival.SendChat ("hi");
		StandIn.Frame ();
		warp.GetLiveRoomInfo ("1", (ok, id, name, owner, data, users, props) => got.Add ("info " + name + " " + owner + " " + string.Join (",", users) + " " + props.Count));
		warp.GetRoomsInRange (2, 2, (ok, ids) => got.Add ("rooms " + string.Join (",", ids)));
		warp.UpdateRoomProperties ("1", new Dictionary<string, object> { { "level1", 3 } }, null, ok => got.Add ("properties " + ok));
		warp.SendChat ("hello");
		warp.LeaveRoom ("1", (ok, id) => got.Add ("leave " + id));
		warp.UnsubscribeRoom ("1", (ok, id) => got.Add ("unsubscribe " + id));
		StandIn.Frame ();
		rival.Update ();

		Assert.Equal (new[] { "connect False", "connect True", "create 1", "subscribe 1", "join 1", "updated by bob Bob", "chat bob hi",
			"info duel ann ann,bob 2", "rooms 1", "properties True", "leave 1", "unsubscribe 1" }, got);
		Assert.Contains ("onChatReceived:hello", heard.calls);
		Assert.Contains ("onUserLeftRoom:ann", heard.calls);
		Assert.False (warp.IsJoined);
	}

	[Fact]
	public void MatchmakerConnectsOnStartOpensMatchmakingOnF2AndDisconnectsWhenDestroyed ()
	{
		AppWarpConnection warp = Warp ("key", go => {
			Scene.Add<Matchmaker> (go);
			Scene.Add<PanelManager> (go);
			Dialog<PanelDialog> (go, "popUpMatchMaking");
		});
		Heard heard;
		WarpClient rival = Opponent ("bob", out heard);
		StandIn.Frame ();
		Assert.True (warp.IsConnected);
		string name = warp.connectedUserName;
		PanelDialog shown = PanelManager.findAllDialogs ("popUpMatchMaking");
		Assert.False (shown.gameObject.activeSelf);

		StandIn.PressKey (KeyCode.F2);
		StandIn.Frame ();
		StandIn.ReleaseKey (KeyCode.F2);
		StandIn.Frame ();
		Assert.True (shown.gameObject.activeSelf);

		UnityEngine.Object.Destroy (warp.gameObject);
		StandIn.Frame ();
		rival.Update ();
		Assert.Contains ("onUserLeftLobby:" + name, heard.calls);
	}
	// The matchmaking list (its template a line with a name) and the versus panel under a PanelManager; the player is Ann.
	UIPanelMatchmaking Matchmaking (out UIPanelMatchmakingPlayers versus)
	{
		PlayerInfo.sharedInstance.playerId = "7";
		PlayerInfo.sharedInstance.userName = "Ann";
		ui = Scene.Object ("ui");
		Scene.Add<PanelManager> (ui);
		UIPanelMatchmaking panel = Dialog<UIPanelMatchmaking> (ui, "popUpMatchMaking");
		GameObject list = Scene.Object ("list", panel.transform);
		list.SetActive (true);
		GameObject line = Scene.Object ("line", list.transform);
		Scene.Add<UIPanelMatchmakingPlayerItem> (line, i => i.textName = Label (line));
		panel.spawnerUsers = Scene.Add<UISpawner> (list, s => s.prefab = line);
		versus = Dialog<UIPanelMatchmakingPlayers> (ui, "popUpVersus");
		GameObject go = versus.gameObject;
		versus.host = Avatar (go);
		versus.guest = Avatar (go);
		versus.textRoom = Label (go);
		ui.SetActive (true);
		return panel;
	}

	[Fact]
	public void MatchmakingWithNoOpenRoomCreatesOneJoinsItAsHostAndOpensTheVersusPanel ()
	{
		UIPanelMatchmakingPlayers versus;
		UIPanelMatchmaking panel = Matchmaking (out versus);
		AppWarpConnection warp = Connected ("ann");
		PanelManager.main.showDialog ("popUpMatchMaking");
		StandIn.Frames (6);
		Assert.Equal (new[] { "1", "1" }, new[] { warp.joinedRoomId, versus.textRoom.text });
		Assert.True (versus.gameObject.activeSelf && !panel.gameObject.activeSelf);
		Assert.Equal (new[] { "Ann", "" }, new[] { versus.host.textName.text, versus.guest.textName.text });
	}

	[Fact]
	public void MatchmakingListsAnotherPlayersRoomAndJoinsItWhenSelectedBothPlayersReadFromTheRoom ()
	{
		UIPanelMatchmakingPlayers versus;
		UIPanelMatchmaking panel = Matchmaking (out versus);
		AppWarpConnection warp = Connected ("ann");
		Heard heard;
		WarpClient rival = Opponent ("bob", out heard);
		Dictionary<string, object> props = new Dictionary<string, object> ();
		new PlayerData { playerName = "Bob", userName = "bob", playerLevel = 4, isHost = true }.setProperties (ref props, true);
		rival.CreateRoom ("duel", "bob", 2, props);
		rival.SubscribeRoom ("1");
		rival.JoinRoom ("1");
		PanelManager.main.showDialog ("popUpMatchMaking");
		StandIn.Frames (2);
		UIPanelMatchmakingPlayerItem item = panel.GetComponentInChildren<UIPanelMatchmakingPlayerItem> ();
		Assert.Equal ("Bob", item.textName.text);

		item.OnClick ();
		StandIn.Frames (3);
		rival.Update ();
		Assert.Equal (new[] { "1", "1" }, new[] { warp.joinedRoomId, versus.textRoom.text });
		Assert.True (versus.gameObject.activeSelf);
		Assert.Equal (new[] { "Bob", "Ann", "4" }, new[] { versus.host.textName.text, versus.guest.textName.text, versus.host.textLevel.text });
		Assert.Equal (new[] { "onUserJoinedRoom:ann", "onUserChangeRoomProperty:ann" }, heard.calls);
	}

	[Fact]
	public void ConnectionLostCountsDownAndClosesWithCancelOrWithOkWhenTheOpponentJoinsAgain ()
	{
		AppWarpConnection warp = Connected ("ann");
		warp.CreateRoom ("duel", "ann", 2, null, null);
		StandIn.Frame ();
		warp.SubscribeRoom ("1", null);
		warp.JoinRoom ("1", null);
		ui = Scene.Object ("ui");
		Scene.Add<PanelManager> (ui);
		UIPanelMatchmakingConnectionLost lost = Dialog<UIPanelMatchmakingConnectionLost> (ui, "popUpPvPLost");
		GameObject go = lost.gameObject;
		lost.player = Avatar (go);
		lost.textVs = Label (go);
		ui.SetActive (true);
		List<DialogResult> results = new List<DialogResult> ();
		lost.OnPanelResult += r => results.Add (r);

		lost.initWithEnemy (new PlayerData { playerName = "Bob", playerLevel = 4 });
		PanelManager.showAllDialogs ("popUpPvPLost");
		Assert.Equal (new[] { "5", "Bob" }, new[] { lost.textVs.text, lost.player.textName.text });
		StandIn.Frame (1f);
		Assert.Equal ("4", lost.textVs.text);
		StandIn.Frames (4, 1f);
		Assert.Equal (new[] { DialogResult.Cancel }, results);
		Assert.False (go.activeSelf);

		lost.initWithEnemy (null);
		PanelManager.showAllDialogs ("popUpPvPLost");
		Heard heard;
		WarpClient rival = Opponent ("bob", out heard);
		rival.SubscribeRoom ("1");
		rival.JoinRoom ("1");
		StandIn.Frame (1f);
		Assert.Equal (new[] { DialogResult.Cancel, DialogResult.Ok }, results);
		Assert.Equal ("VS", lost.textVs.text);
		Assert.False (go.activeSelf);
	}
}
