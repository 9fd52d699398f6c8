/*
 * Drives the multiplayer layer end to end through a shared AppWarp zone that is reset before each
 * test. Ann is the local AppWarpConnection, and Bob is a second raw WarpClient whose listener is a
 * DispatchProxy that records each notification as "method:text". Helpers build scenes the way the
 * host does: inactive objects first, then components and fields, then activation. StandIn.Frame
 * advances the update loop, so each test runs frames before it reads results. Matchmaking,
 * connection-loss and battle tests wire flowgraph nodes together and then read what fired from the
 * shared synced list, the battle state or Bob's recorded calls.
 */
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
using Saga.Database.Entities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PvPTests
{
	/// <summary>
	/// Bob's client, set only by Bob(), so it is null until a test calls that helper.
	/// </summary>
	WarpClient rival;
	/// <summary>
	/// The recorder behind Bob's listener; its calls keep arrival order, which several tests
	/// compare exactly.
	/// </summary>
	Heard heard;
	UIPanelMatchmakingPlayers versus;
	/// <summary>
	/// Every Hit that Graphed creates writes into this list, so it records which node outputs
	/// fired, and in what order, across all graphs of a test.
	/// </summary>
	List<string> synced = new List<string> ();
	/// <summary>
	/// Set only by Duel: Ann's unit in the player slots and Bob's unit in the hostile slots.
	/// </summary>
	BattleSlotBase knight, orc;

	/// <summary>
	/// xUnit builds a new instance for each test, so these resets run before every test. They clear
	/// the zone and the static singletons, which lets each test expect its first room as "1" and
	/// lets Warp create a fresh connection.
	/// </summary>
	public PvPTests ()
	{
		StandIn.Reset ();
		WarpClient.ResetZone ();
		AppWarpConnection.Instance = null;
		PanelManager.main = null;
		PlayerInfo.sharedInstance = new PlayerInfo ();
	}

	// What the opponent's client is told: "method:text" (a chat message or the user named).
	public class Heard : DispatchProxy
	{
		public List<string> calls = new List<string> ();

		/// <summary>
		/// A ChatEvent first argument yields its message; otherwise the first string among the
		/// arguments is recorded, as with the user name in "onUserLeftRoom:ann". Every call returns
		/// null.
		/// </summary>
		protected override object Invoke (MethodInfo method, object[] args)
		{
			calls.Add (method.Name + ":" + ((args [0] as ChatEvent)?.getMessage () ?? args.OfType<string> ().First ()));
			return null;
		}
	}

	// Bob, the opponent: a second client of the zone.
	void Bob ()
	{
		rival = new WarpClient ();
		// DispatchProxy.Create returns the interface type, and the cast through object recovers
		// the Heard instance so the test can read its calls.
		NotifyListener listener = DispatchProxy.Create<NotifyListener, Heard> ();
		heard = (Heard)(object)listener;
		rival.AddNotificationListener (listener);
		rival.Connect ("bob");
	}

	// The "_appwarp" prefab as the host registers it, instantiated by AppWarpConnection.Init.
	static AppWarpConnection Warp (string apiKey = "key", Action<GameObject> before = null)
	{
		// Init instantiates the registered prefab, so all setup must be finished before that call.
		// The before callback runs first, which lets callers put Matchmaker, PanelManager or
		// dialogs on the prefab ahead of the connection component. The prefab stays inactive until
		// everything is in place.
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

	/// <summary>
	/// Connects under the given name without a callback and runs one frame, so the connect result
	/// has arrived before the caller continues.
	/// </summary>
	static AppWarpConnection Connected (string name)
	{
		AppWarpConnection warp = Warp ();
		warp.Connect (name, null);
		StandIn.Frame ();
		return warp;
	}

	/// <summary>
	/// popUpId is what PanelManager uses to find and show the dialog by id; the object stays
	/// inactive until its parent tree is activated.
	/// </summary>
	static T Dialog<T> (GameObject parent, string id) where T : PanelDialog
	{
		return Scene.Add<T> (Scene.Object (id, parent.transform), d => d.popUpId = id);
	}

	static Text Label (GameObject parent)
	{
		return Scene.Add<Text> (Scene.Object ("label", parent.transform));
	}

	/// <summary>
	/// The avatar object is switched on while its panel is still off, so it shows as soon as the
	/// panel does. Its name label, level label and ready mark are children of the avatar.
	/// </summary>
	static UIPanelMatchmakingPlayerAvatar Avatar (GameObject parent)
	{
		GameObject go = Scene.Object ("avatar", parent.transform);
		go.SetActive (true);
		return Scene.Add<UIPanelMatchmakingPlayerAvatar> (go, a => { a.textName = Label (go); a.textLevel = Label (go); a.readyMark = Scene.Object ("ready", go.transform); });
	}

	[Fact]
	public void AppWarpConnectionInitialisesConnectsAndDeliversResultsAndChat ()
	{
		// An empty API key must log the initialisation error. Clearing Instance afterwards lets
		// the next Warp build a new connection.
		Warp ("");
		Assert.Contains ("Error: App warp not initialized [error:4]!", StandIn.Logs);
		AppWarpConnection.Instance = null;
		AppWarpConnection warp = Warp ();

		List<string> got = new List<string> ();
		void connected (bool ok) => got.Add ("connect " + ok);
		void created (bool ok, string id) => got.Add ("create " + ok + id);
		// Bob connects first as "bob". Ann's connect under that same name is expected to fail, and
		// so is the room she creates right after it ("connect False", "create False"). The later
		// "duel" room is then the first room made and gets id "1", hence "create True1".
		Bob ();
		warp.Connect ("bob", connected);
		StandIn.Frame ();
		warp.CreateRoom ("none", "bob", 2, null, created);
		StandIn.Frame ();
		warp.Connect ("ann", connected);
		warp.CreateRoom ("duel", "ann", 2, null, created);
		StandIn.Frame ();
		// Subscribe and join results are reported in the order they were requested, once the next
		// frame runs.
		warp.SubscribeRoom ("1", (ok, id) => got.Add ("subscribe " + id));
		warp.JoinRoom ("1", (ok, id) => got.Add ("join " + id));
		rival.SubscribeRoom ("1");
		rival.JoinRoom ("1");
		warp.OnUserUpdatedProperties += (id, user, props) => got.Add ("updated by " + user + " " + props ["name2"]);
		warp.OnChatReceiver += (message, sender) => got.Add ("chat " + sender + " " + message);
		// Bob's property change and his chat reach Ann's handlers, so those handlers must be
		// attached before this frame runs.
		rival.UpdateRoomProperties ("1", new Dictionary<string, object> { { "name2", "Bob" } }, null);
		rival.SendChat ("hi");
		StandIn.Frame ();
		// These six requests all resolve in one frame. The room info still counts one property
		// (name2), because the level1 update is requested after it. Leaving the room sends Bob
		// onUserLeftRoom with Ann's name.
		warp.GetLiveRoomInfo ("1", (ok, id, name, owner, data, users, props) => got.Add ("info " + name + " " + owner + " " + string.Join (",", users) + " " + props.Count));
		warp.GetRoomsInRange (2, 2, (ok, ids) => got.Add ("rooms " + string.Join (",", ids)));
		warp.UpdateRoomProperties ("1", new Dictionary<string, object> { { "level1", 3 } }, null, ok => got.Add ("properties " + ok));
		warp.SendChat ("hello");
		warp.LeaveRoom ("1", (ok, id) => got.Add ("leave " + id));
		warp.UnsubscribeRoom ("1", (ok, id) => got.Add ("unsubscribe " + id));
		StandIn.Frame ();
		// Runs Bob's client so its listener has recorded Ann's chat and her departure before the
		// asserts.
		rival.Update ();

		Assert.Equal (new[] { "connect False", "create False", "connect True", "create True1", "subscribe 1", "join 1", "updated by bob Bob", "chat bob hi",
			"info duel ann ann,bob 1", "rooms 1", "properties True", "leave 1", "unsubscribe 1" }, got);
		Assert.Contains ("onChatReceived:hello", heard.calls);
		Assert.Contains ("onUserLeftRoom:ann", heard.calls);
	}

	[Fact]
	public void MatchmakerConnectsOpensMatchmakingOnF2AndDisconnects ()
	{
		// The components added in the callback sit on the prefab together with the connection.
		// Matchmaker connects without any Connect call in the test, which is checked after one
		// frame. The name it connected with is kept so Bob's later notice can be checked against
		// it.
		AppWarpConnection warp = Warp ("key", go => {
			Scene.Add<Matchmaker> (go);
			Scene.Add<PanelManager> (go);
			Dialog<PanelDialog> (go, "popUpMatchMaking");
		});
		Bob ();
		StandIn.Frame ();
		Assert.True (warp.IsConnected);
		string name = warp.connectedUserName;
		PanelDialog shown = PanelManager.findAllDialogs ("popUpMatchMaking");

		// Pressing and releasing the key happen in separate frames, and the matchmaking dialog
		// must be active after the release frame.
		StandIn.PressKey (KeyCode.F2);
		StandIn.Frame ();
		StandIn.ReleaseKey (KeyCode.F2);
		StandIn.Frame ();
		Assert.True (shown.gameObject.activeSelf);

		// Destroying the connection object is expected to tell Bob that Ann's user left the lobby.
		UnityEngine.Object.Destroy (warp.gameObject);
		StandIn.Frame ();
		rival.Update ();
		Assert.Contains ("onUserLeftLobby:" + name, heard.calls);
	}

	// The matchmaking list (its template a line with a name) and the versus panel under a PanelManager; Ann connected.
	UIPanelMatchmaking Matchmaking ()
	{
		// Ann connects before any UI exists. Her player id and name are set here because the
		// versus panel shows the name.
		Connected ("ann");
		PlayerInfo.sharedInstance.playerId = "7";
		PlayerInfo.sharedInstance.userName = "Ann";
		GameObject ui = Scene.Object ("ui");
		Scene.Add<PanelManager> (ui);
		UIPanelMatchmaking panel = Dialog<UIPanelMatchmaking> (ui, "popUpMatchMaking");
		GameObject list = Scene.Object ("list", panel.transform);
		list.SetActive (true);
		// The line is the spawner's prefab: a template under the list whose text label carries a
		// player name.
		GameObject line = Scene.Object ("line", list.transform);
		Scene.Add<UIPanelMatchmakingPlayerItem> (line, i => i.textName = Label (line));
		panel.spawnerUsers = Scene.Add<UISpawner> (list, s => s.prefab = line);
		versus = Dialog<UIPanelMatchmakingPlayers> (ui, "popUpVersus");
		GameObject go = versus.gameObject;
		versus.host = Avatar (go);
		versus.guest = Avatar (go);
		versus.textRoom = Label (go);
		// The root is activated last, so the whole tree comes up with all its fields already set.
		ui.SetActive (true);
		return panel;
	}

	[Fact]
	public void MatchmakingWithNoOpenRoomCreatesAndJoinsOneAsHost ()
	{
		UIPanelMatchmaking panel = Matchmaking ();
		PanelManager.main.showDialog ("popUpMatchMaking");
		// Six frames are enough for the panel to make and join room "1". Ann ends up as host with
		// an empty guest slot, and the versus panel replaces the matchmaking panel.
		StandIn.Frames (6);
		Assert.Equal (new[] { "1", "1" }, new[] { AppWarpConnection.Instance.joinedRoomId, versus.textRoom.text });
		Assert.True (versus.gameObject.activeSelf && !panel.gameObject.activeSelf);
		Assert.Equal (new[] { "Ann", "" }, new[] { versus.host.textName.text, versus.guest.textName.text });
	}

	[Fact]
	public void MatchmakingListsAnotherPlayersRoomAndJoinsItWhenSelected ()
	{
		UIPanelMatchmaking panel = Matchmaking ();
		Bob ();
		Dictionary<string, object> props = new Dictionary<string, object> ();
		// setProperties fills the room properties from Bob's player data, which is how the list
		// later shows "Bob" and level 4.
		new PlayerData { playerName = "Bob", userName = "bob", playerLevel = 4, isHost = true }.setProperties (ref props, true);
		rival.CreateRoom ("duel", "bob", 2, props);
		rival.SubscribeRoom ("1");
		rival.JoinRoom ("1");
		PanelManager.main.showDialog ("popUpMatchMaking");
		StandIn.Frames (2);
		UIPanelMatchmakingPlayerItem item = panel.GetComponentInChildren<UIPanelMatchmakingPlayerItem> ();
		Assert.Equal ("Bob", item.textName.text);

		// Selecting the line joins Bob's room. Bob's client then hears Ann join and then change a
		// room property, in that order.
		item.OnClick ();
		StandIn.Frames (3);
		rival.Update ();
		Assert.Equal (new[] { "1", "1" }, new[] { AppWarpConnection.Instance.joinedRoomId, versus.textRoom.text });
		Assert.True (versus.gameObject.activeSelf);
		// Bob, as host, is shown with his level "4", and Ann takes the guest avatar.
		Assert.Equal (new[] { "Bob", "Ann", "4" }, new[] { versus.host.textName.text, versus.guest.textName.text, versus.host.textLevel.text });
		Assert.Equal (new[] { "onUserJoinedRoom:ann", "onUserChangeRoomProperty:ann" }, heard.calls);
	}

	// Ann in room 1 (Bob joins it unless told not to); a multiplayer battle; the lost panel under a PanelManager.
	UIPanelMatchmakingConnectionLost PvP (bool bobJoins = true)
	{
		// Ann creates, subscribes to and joins room "1" before Bob exists. Bob always subscribes,
		// so with bobJoins false he is subscribed to the room but not joined to it.
		AppWarpConnection warp = Connected ("ann");
		warp.CreateRoom ("duel", "ann", 2, null, null);
		StandIn.Frame ();
		warp.SubscribeRoom ("1", null);
		warp.JoinRoom ("1", null);
		Bob ();
		rival.SubscribeRoom ("1");
		if (bobJoins) {
			rival.JoinRoom ("1");
		}
		GameObject ui = Scene.Object ("ui");
		Scene.Add<PanelManager> (ui);
		Scene.Add<BattleHandler> (ui);
		BattlePanel panel = Scene.Add<BattlePanel> (ui);
		Scene.Add<BattleController> (ui, c => { c.battle = new BattleInfoBase { mode = BattleMode.Multiplayer }; c.battlePanel = panel; });
		UIPanelMatchmakingConnectionLost lost = Dialog<UIPanelMatchmakingConnectionLost> (ui, "popUpPvPLost");
		lost.player = Avatar (lost.gameObject);
		lost.textVs = Label (lost.gameObject);
		ui.SetActive (true);
		// One frame lets the components on the newly activated tree start before the test uses
		// them.
		StandIn.Frame ();
		return lost;
	}

	/// <summary>
	/// FlowgraphInput("Sync") exposes Sync as a node input, so graph.link can target it. Each call
	/// appends the node's title to got.
	/// </summary>
	[FlowgraphInput ("Sync")]
	class Hit : Node
	{
		public List<string> got;

		public void Sync ()
		{
			got.Add (title);
		}
	}

	// The node in a graph whose given outputs each sync a Hit named after the output.
	T Graphed<T> (T node, params string[] outputs) where T : Node
	{
		// The graph exists only to hold the links. Each output gets its own Hit, titled with the
		// output name and writing into synced, so a result such as ["OnEnemyLeft"] shows exactly
		// which outputs fired.
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		graph.add (node);
		foreach (string output in outputs) {
			graph.link (node, output, graph.add (new Hit { got = synced, title = output }), "Sync");
		}
		return node;
	}

	[Fact]
	public void ConnectionLostClosesWithCancelAtZeroOrOkWhenTheOpponentReturns ()
	{
		// Bob stays out of the room, so the panel can only count down.
		UIPanelMatchmakingConnectionLost lost = PvP (false);
		List<DialogResult> results = new List<DialogResult> ();
		lost.OnPanelResult += r => results.Add (r);

		lost.initWithEnemy (new PlayerData { playerName = "Bob", playerLevel = 4 });
		PanelManager.showAllDialogs ("popUpPvPLost");
		// The countdown starts at "5" and loses one per second of frame time. It shows "4" after
		// one 1 s frame, and after four more the panel closes with Cancel.
		Assert.Equal (new[] { "5", "Bob" }, new[] { lost.textVs.text, lost.player.textName.text });
		StandIn.Frame (1f);
		Assert.Equal ("4", lost.textVs.text);
		StandIn.Frames (4, 1f);
		Assert.Equal (new[] { DialogResult.Cancel }, results);

		// With no enemy data set, Bob joining room 1 ends the wait with Ok within one frame and
		// hides the panel.
		lost.initWithEnemy (null);
		PanelManager.showAllDialogs ("popUpPvPLost");
		rival.JoinRoom ("1");
		StandIn.Frame (1f);
		Assert.Equal (new[] { DialogResult.Cancel, DialogResult.Ok }, results);
		Assert.False (lost.gameObject.activeSelf);
	}

	[Fact]
	public void ConnectionCheckerEndsOnLeaveChatOrAsksThroughTheLostPanel ()
	{
		UIPanelMatchmakingConnectionLost lost = PvP ();
		PvPConnectionChecker checker = null;
		// Each call builds a fresh checker in a fresh graph and starts it; all three of its
		// outputs feed synced.
		System.Action check = () => (checker = Graphed (new PvPConnectionChecker (), "OnSessionResumed", "OnSessionDestroyed", "OnEnemyLeft")).Sync ();
		check ();
		// A leave op sent by chat marks the battle as EnemyLeft, stops the checker and fires
		// OnEnemyLeft.
		rival.SendChat ("{\"op\":\"leave\"}");
		StandIn.Frame ();
		Assert.Equal (BattleInfoBase.PvPResult.EnemyLeft, BattleController.Instance.battle.pvpResult);
		Assert.False (checker.isRunning);

		// The result is reset so that the next check starts from None.
		BattleController.Instance.battle.pvpResult = BattleInfoBase.PvPResult.None;
		check ();
		// Bob leaving the room without sending the chat opens the lost panel, and backing out of
		// that panel fires OnSessionDestroyed.
		rival.LeaveRoom ("1");
		StandIn.Frame ();
		Assert.True (lost.gameObject.activeSelf);
		lost.OnButtonBack ();

		rival.JoinRoom ("1");
		StandIn.Frame ();
		// The third checker runs through two leave-and-rejoin cycles with no new check between
		// them. initWithEnemy(null) resets the panel before each absence, and each rejoin closes
		// the panel and fires OnSessionResumed.
		check ();
		lost.initWithEnemy (null);
		rival.LeaveRoom ("1");
		StandIn.Frame ();
		rival.JoinRoom ("1");
		StandIn.Frame ();
		Assert.False (lost.gameObject.activeSelf);
		lost.initWithEnemy (null);
		rival.LeaveRoom ("1");
		StandIn.Frame ();
		rival.JoinRoom ("1");
		StandIn.Frame ();
		Assert.Equal (new[] { "OnEnemyLeft", "OnSessionDestroyed", "OnSessionResumed", "OnSessionResumed" }, synced);
	}

	[Fact]
	public void PvPMgrOpensTheLostPanelAndPvPLeaveSendsLeaveAndLeaves ()
	{
		UIPanelMatchmakingConnectionLost lost = PvP ();
		// PvPMgr has no linked outputs here. Once it is synced, Bob leaving the room is enough to
		// open the lost panel.
		Graphed (new PvPMgr ()).Sync ();
		rival.LeaveRoom ("1");
		StandIn.Frame ();
		Assert.True (lost.gameObject.activeSelf);

		// PvPLeave stores its result in the battle, sends the leave op by chat, leaves the room
		// and then fires its Sync output. Bob's client hears the chat before Ann's departure.
		Graphed (new PvPLeave { result = BattleInfoBase.PvPResult.Pause }, "Sync").Sync ();
		StandIn.Frame ();
		rival.Update ();
		Assert.Equal (BattleInfoBase.PvPResult.Pause, BattleController.Instance.battle.pvpResult);
		Assert.False (AppWarpConnection.Instance.IsJoined);
		Assert.Equal (new[] { "onChatReceived:{\"op\":\"leave\"}", "onUserLeftRoom:ann" }, heard.calls);
		Assert.Equal (new[] { "Sync" }, synced);
	}

	[Fact]
	public void InvadeAndLobbyNodesWorkThroughTheMatchmakingPanel ()
	{
		UIPanelMatchmaking panel = Matchmaking ();
		panel.gameObject.SetActive (true);
		// currentPlayerData gives the panel Ann's user name, which later comes out as the invader
		// id.
		panel.currentPlayerData = new PlayerData { userName = "ann" };
		OnEventInvade invade = Graphed (new OnEventInvade (), "OnInvade");
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		// A plain node holds "name" = "bob", so both lobby nodes read that value through their
		// userName input.
		Node player = graph.add (new Node ());
		player.setValue ("name", "bob");
		SendUserJoinedLobby joined = graph.add (new SendUserJoinedLobby ());
		SendUserLeftLobby left = graph.add (new SendUserLeftLobby ());
		graph.link (player, "name", joined, "userName");
		graph.link (player, "name", left, "userName");
		// This Hit only receives the invade outputs as inputs and is never synced, so its got list
		// can stay unset.
		Hit hit = graph.add (new Hit ());
		graph.link (invade, "invaderId", hit, "invader");
		graph.link (invade, "targetId", hit, "target");

		// Joining the lobby adds a line for bob to the matchmaking list. With invade running,
		// clicking that line fires OnInvade with ann as the invader and bob as the target.
		joined.Sync ();
		UIPanelMatchmakingPlayerItem item = panel.GetComponentInChildren<UIPanelMatchmakingPlayerItem> ();
		Assert.Equal ("bob", item.textName.text);
		invade.Sync ();
		item.OnClick ();
		Assert.Equal (new[] { "OnInvade" }, synced);
		Assert.Equal (new[] { "ann", "bob" }, new[] { hit.getInputString ("invader"), hit.getInputString ("target") });
		// Leaving the lobby removes the line. Unity destroys the object at the end of the frame,
		// after which the destroyed component converts to false.
		left.Sync ();
		StandIn.Frame ();
		Assert.False (item);
	}

	// PvP () with Ann's knight and Bob's orc (seen from here), both in Slot_1, HP 10, their skills hitting a foe for 1.
	BattleController Duel ()
	{
		PvP ();
		BattleController controller = BattleController.Instance;
		// One slot object per side: the knight is a player unit and the orc a monster in the
		// hostile row, each marked with its own relation.
		controller.playerUnitsSlots = new[] { new GameObject ("hero") };
		controller.hostileMonstersSlots = new[] { new GameObject ("monster") };
		knight = controller.playerUnitsSlots [0].AddComponent<BattleSlotUnit> ();
		orc = controller.hostileMonstersSlots [0].AddComponent<BattleSlotMonster> ();
		knight.relation = Relation.Player;
		orc.relation = Relation.Enemies;
		foreach (BattleSlotBase unit in controller.AllSlots) {
			Unit entity = new Unit { UnitID = unit.name, Vitality = 1 };
			entity.Skills.Add (new SkillInfo { mainAction = new Saga.Database.Entities.Action { Relation = Relation.Enemy, Power = 1 } });
			unit.Initialize (entity, BalanceAsset.Instance);
			unit.slot = Slots.Slot_1;
			unit.center = unit.transform;
		}
		return controller;
	}

	[Fact]
	public void SelectionNodesSendTheirOperationsInAMultiplayerBattle ()
	{
		BattleController controller = Duel ();
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		// Only the select node is synced, and its OnSelected output starts a SelectTarget. Each
		// local action below in the multiplayer battle is expected to reach Bob as one chat op.
		SelectCaster select = graph.add (new SelectCaster ());
		graph.link (select, "OnSelected", graph.add (new SelectTarget ()), "Sync");

		select.Sync ();
		controller.SelectCaster (knight);
		controller.SelectTarget (orc);
		select.Sync ();
		controller.DeselectCaster (knight);
		// a unit dragged to another place (nothing in the game raises it yet)
		((System.Action<BattleSlotBase, Slots>)typeof (BattleHandler).GetField ("OnUnitSlotChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (BattleHandler.Instance)) (knight, Slots.Two);
		controller.battlePanel.pushSkip ();
		InventoryItemInfo potion = new InventoryItemInfo { itemID = "potion" };
		potion.skillInfo = new SkillInfo { mainAction = new Saga.Database.Entities.Action { Relation = Relation.Self } };
		SelectCasterOrItem item = graph.add (new SelectCasterOrItem ());
		graph.link (item, "OnSelectedItem", graph.add (new SelectTarget ()), "Sync");
		item.Sync ();
		controller.SelectItem (potion);
		controller.DeselectItem ();
		rival.Update ();
		// Each recorded call is "onChatReceived:" followed by JSON. Substring(15) drops that
		// 15-character prefix so the op field can be read; the seven ops match, in order, the
		// seven actions above.
		Assert.Equal (new[] { "cs", "ts", "cd", "swap", "sk", "is", "id" }, heard.calls.Select (c => SimpleJSON.JSON.Parse (c.Substring (15)) ["op"].Value));
	}

	[Fact]
	public void TheOpponentsMovesByChatPlayInTheLocalBattle ()
	{
		BattleController controller = Duel ();
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		// The PvP caster node passes its caster to the target node and its skill to PerformSkill.
		// The target node starts PerformSkill, and deselecting the target restarts the caster
		// node.
		PvPSelectCaster select = graph.add (new PvPSelectCaster ());
		PvPSelectTarget target = graph.add (new PvPSelectTarget ());
		PerformSkill perform = graph.add (new PerformSkill ());
		graph.link (select, "OnSelected", target, "Sync");
		graph.link (select, "caster", target, "Unit");
		graph.link (select, "skill", perform, "skill");
		graph.link (select, "OnSkipped", graph.add (new Hit { got = synced, title = "OnSkipped" }), "Sync");
		graph.link (target, "OnSelected", perform, "Sync");
		graph.link (target, "caster", perform, "caster");
		graph.link (target, "target", perform, "target");
		graph.link (target, "OnDeselected", select, "Sync");

		select.Sync ();
		// Bob's "Slot_1" names his own unit, which Ann sees as the orc in the hostile slot.
		// Targeting with relation Enemy from his side lands on the knight, whose health drops from
		// 10 to 9 under the one-power skill.
		rival.SendChat ("{\"op\":\"cs\",\"slot\":\"Slot_1\"}");
		StandIn.Frame ();
		Assert.Same (orc, controller.SelectedSlot);
		Assert.Same (orc, target.caster);
		rival.SendChat ("{\"op\":\"ts\",\"slot\":\"Slot_1\",\"relation\":\"Enemy\"}");
		StandIn.Frame ();
		Assert.True (perform.isRunning);
		Assert.Equal (9, knight.ActiveHealth);

		select.Sync ();
		rival.SendChat ("{\"op\":\"cs\",\"slot\":\"Slot_1\"}");
		// When a select and a deselect arrive in the same frame, the caster node is left waiting
		// again with nothing selected.
		rival.SendChat ("{\"op\":\"cd\",\"slot\":\"Slot_1\"}");
		StandIn.Frame ();
		Assert.True (select.isRunning && !target.isRunning);
		Assert.Null (controller.SelectedSlot);
		rival.SendChat ("{\"op\":\"sk\"}");
		StandIn.Frame ();
		Assert.Equal (new[] { "OnSkipped" }, synced);

		select.Sync ();
		// A local selection does not move the PvP caster node on; only Bob's chat does.
		controller.SelectCaster (orc);
		Assert.True (select.isRunning && !target.isRunning);
	}
}
