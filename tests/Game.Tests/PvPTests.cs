using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;
using flowgraph;
using flowgraph.nodes.saga.battle;
using flowgraph.nodes.saga.battle.events;
using Saga.Common;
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

	// Ann in room 1 (Bob joins it unless told not to); a multiplayer battle; the lost panel under a PanelManager.
	UIPanelMatchmakingConnectionLost PvP (out WarpClient rival, out Heard heard, bool bobJoins = true)
	{
		AppWarpConnection warp = Connected ("ann");
		warp.CreateRoom ("duel", "ann", 2, null, null);
		StandIn.Frame ();
		warp.SubscribeRoom ("1", null);
		warp.JoinRoom ("1", null);
		rival = Opponent ("bob", out heard);
		rival.SubscribeRoom ("1");
		if (bobJoins) {
			rival.JoinRoom ("1");
		}
		ui = Scene.Object ("ui");
		Scene.Add<PanelManager> (ui);
		Scene.Add<BattleHandler> (ui);
		BattlePanel panel = Scene.Add<BattlePanel> (ui);
		Scene.Add<BattleController> (ui, c => { c.battle = new BattleInfoBase { mode = BattleMode.Multiplayer }; c.battlePanel = panel; });
		UIPanelMatchmakingConnectionLost lost = Dialog<UIPanelMatchmakingConnectionLost> (ui, "popUpPvPLost");
		lost.player = Avatar (lost.gameObject);
		lost.textVs = Label (lost.gameObject);
		ui.SetActive (true);
		StandIn.Frame ();
		return lost;
	}

	[FlowgraphInput ("Sync")]
	class Hit : Node
	{
		public List<string> got;

		public void Sync ()
		{
			got.Add (title);
		}
	}

	List<string> synced = new List<string> ();

	// The node in a graph whose given outputs each sync a Hit named after the output.
	T Graphed<T> (T node, params string[] outputs) where T : Node
	{
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		graph.add (node);
		foreach (string output in outputs) {
			graph.link (node, output, graph.add (new Hit { got = synced, title = output }), "Sync");
		}
		return node;
	}

	[Fact]
	public void ConnectionLostCountsDownAndClosesWithCancelOrWithOkWhenTheOpponentJoinsAgain ()
	{
		WarpClient rival;
		Heard heard;
		UIPanelMatchmakingConnectionLost lost = PvP (out rival, out heard, false);
		GameObject go = lost.gameObject;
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
		rival.JoinRoom ("1");
		StandIn.Frame (1f);
		Assert.Equal (new[] { DialogResult.Cancel, DialogResult.Ok }, results);
		Assert.Equal ("VS", lost.textVs.text);
		Assert.False (go.activeSelf);
	}
	[Fact]
	public void ConnectionCheckerEndsOnALeaveChatAndOnTheOpponentLeavingAsksThroughTheLostPanel ()
	{
		WarpClient rival;
		Heard heard;
		UIPanelMatchmakingConnectionLost lost = PvP (out rival, out heard);
		string[] outputs = { "OnSessionResumed", "OnSessionDestroyed", "OnEnemyLeft" };
		PvPConnectionChecker checker = Graphed (new PvPConnectionChecker (), outputs);
		checker.Sync ();
		rival.SendChat ("{\"op\":\"leave\"}");
		StandIn.Frame ();
		Assert.Equal (BattleInfoBase.PvPResult.EnemyLeft, BattleController.Instance.battle.pvpResult);
		Assert.False (checker.isRunning);

		BattleController.Instance.battle.pvpResult = BattleInfoBase.PvPResult.None;
		checker = Graphed (new PvPConnectionChecker (), outputs);
		checker.Sync ();
		rival.LeaveRoom ("1");
		StandIn.Frame ();
		Assert.True (lost.gameObject.activeSelf);
		lost.OnButtonBack ();
		Assert.False (checker.isRunning);

		rival.JoinRoom ("1");
		StandIn.Frame ();
		checker = Graphed (new PvPConnectionChecker (), outputs);
		checker.Sync ();
		lost.initWithEnemy (null);
		rival.LeaveRoom ("1");
		StandIn.Frame ();
		rival.JoinRoom ("1");
		StandIn.Frame ();
		Assert.False (lost.gameObject.activeSelf);
		Assert.Equal (new[] { "OnEnemyLeft", "OnSessionDestroyed", "OnSessionResumed" }, synced);
	}

	[Fact]
	public void PvPMgrOpensTheLostPanelWhenTheOpponentLeavesAndPvPLeaveSendsLeaveOnPauseAndLeavesTheRoom ()
	{
		WarpClient rival;
		Heard heard;
		UIPanelMatchmakingConnectionLost lost = PvP (out rival, out heard);
		Graphed (new PvPMgr ()).Sync ();
		rival.LeaveRoom ("1");
		StandIn.Frame ();
		Assert.True (lost.gameObject.activeSelf);

		Graphed (new PvPLeave { result = BattleInfoBase.PvPResult.Pause }, "Sync").Sync ();
		StandIn.Frame ();
		rival.Update ();
		Assert.Equal (BattleInfoBase.PvPResult.Pause, BattleController.Instance.battle.pvpResult);
		Assert.False (AppWarpConnection.Instance.IsJoined);
		Assert.Equal (new[] { "onChatReceived:{\"op\":\"leave\"}", "onUserLeftRoom:ann" }, heard.calls);
		Assert.Equal (new[] { "Sync" }, synced);
	}

	[Fact]
	public void InvadeNodeOutputsInvaderAndTargetAndLobbyNodesAddAndRemoveThePlayer ()
	{
		UIPanelMatchmakingPlayers versus;
		UIPanelMatchmaking panel = Matchmaking (out versus);
		panel.gameObject.SetActive (true);
		panel.currentPlayerData = new PlayerData { userName = "ann" };
		OnEventInvade invade = Graphed (new OnEventInvade (), "OnInvade");
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		Node player = graph.add (new Node ());
		player.setValue ("name", "bob");
		SendUserJoinedLobby joined = graph.add (new SendUserJoinedLobby ());
		SendUserLeftLobby left = graph.add (new SendUserLeftLobby ());
		graph.link (player, "name", joined, "userName");
		graph.link (player, "name", left, "userName");
		Hit hit = graph.add (new Hit ());
		graph.link (invade, "invaderId", hit, "invader");
		graph.link (invade, "targetId", hit, "target");

		joined.Sync ();
		UIPanelMatchmakingPlayerItem item = panel.GetComponentInChildren<UIPanelMatchmakingPlayerItem> ();
		Assert.Equal ("bob", item.textName.text);
		invade.Sync ();
		item.OnClick ();
		Assert.Equal (new[] { "OnInvade" }, synced);
		Assert.Equal (new[] { "ann", "bob" }, new[] { hit.getInputString ("invader"), hit.getInputString ("target") });
		left.Sync ();
		StandIn.Frame ();
		Assert.False (item);
	}
}
