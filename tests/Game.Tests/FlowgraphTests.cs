/*
 * Drives flowgraph nodes through graphs hosted by a FlowgraphScene, and checks the scene, intro
 * and login behaviours built on them. Each test builds a fresh Graph with NewGraph, adds nodes
 * through Add and wires outputs to inputs with graph.link, often to Probe nodes that count syncs
 * and capture a value. It then runs the graph as a scene and advances StandIn frames or time
 * before asserting. The constructor resets the shared statics that nodes read and write, so each
 * test starts from the same player, scene and sound state.
 */
using System.Linq;
using flowgraph;
using flowgraph.nodes.common;
using flowgraph.nodes.saga.battle.panel;
using flowgraph.nodes.saga.data;
using flowgraph.nodes.saga.music;
using flowgraph.nodes.saga.scene;
using flowgraph.nodes.saga.tutorial;
using flowgraph.nodes.saga.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FlowgraphTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this constructor runs before every test; each
	/// static reset here is read or written by the nodes, and a leftover value would let one test
	/// leak into the next.
	/// </summary>
	public FlowgraphTests ()
	{
		StandIn.Reset ();
		IScene.CurrentScene = null;
		SceneManager.sharedManager = new SceneManager ();
		PlayerInfo.sharedInstance = new PlayerInfo ();
		R.Music = R.Sfx = true;
		LoadingScreen.Instance = null;
	}

	// Counts the syncs it gets and reads its "value" input; its "value" output gives what a test sets.
	[FlowgraphInput ("Sync")]
	[FlowgraphInput ("value")]
	[FlowgraphOutput ("value")]
	class Probe : Node
	{
		/// <summary>
		/// Number of Sync calls so far; tests compare these counts to tell which branch output
		/// fired.
		/// </summary>
		public int synced;
		/// <summary>
		/// The "value" input as read during the last Sync; null before any sync or when nothing is
		/// linked to it.
		/// </summary>
		public string got;

		public void Sync ()
		{
			synced++;
			got = getInputString ("value");
		}
	}

	/// <summary>
	/// Graph under construction in the current test; NewGraph replaces it, and Add and Probes write
	/// into it.
	/// </summary>
	Graph graph;

	T Add<T> (T node) where T : Node
	{
		return graph.add (node);
	}

	// Runs the graph as a scene holding it does, through its first frame.
	T Run<T> () where T : FlowgraphScene
	{
		// Tests read their first results right after this call, so that frame has already run; the
		// WaitOneFrame test relies on exactly one frame having passed.
		T scene = Run<T> (graph);
		StandIn.Frame ();
		return scene;
	}

	// Runs a graph as a scene holding it does (the other tests' graphs too).
	public static FlowgraphScene Run (Graph graph)
	{
		return Run<FlowgraphScene> (graph);
	}

	/// <summary>
	/// The graph is assigned in the Add callback and the object is activated last, so the scene
	/// already holds its graph when it becomes active.
	/// </summary>
	static T Run<T> (Graph graph) where T : FlowgraphScene
	{
		GameObject go = Scene.Object ("scene");
		T scene = Scene.Add<T> (go, s => s.graph = graph);
		go.SetActive (true);
		return scene;
	}

	Graph NewGraph ()
	{
		// Also returns the graph, so a test can set properties such as canvasSize on it in one
		// expression.
		return graph = ScriptableObject.CreateInstance<Graph> ();
	}

	// One probe synced by each output; the first also reads the value output, if given.
	Probe[] Probes (Node node, string value, params string[] outputs)
	{
		// Probe i is linked to outputs[i], so the counts come back in the order the outputs were
		// named: {OnSuccess, OnFailed} gives {0, 1} when only OnFailed fired.
		Probe[] probes = outputs.Select (o => Add (new Probe ())).ToArray ();
		for (int i = 0; i < outputs.Length; i++) {
			graph.link (node, outputs [i], probes [i], "Sync");
		}
		// The value output goes only to probes[0], so a caller passing a value name must name at
		// least one output; null skips this link.
		if (value != null) {
			graph.link (node, value, probes [0], "value");
		}
		return probes;
	}

	[Fact]
	public void WaitOneFrameSyncsOnTheNextFrameAndAnInputWithoutMethodOnlyLogs ()
	{
		NewGraph ();
		WaitOneFrame wait = Add (new WaitOneFrame ());
		IsLoaded loaded = Add (new IsLoaded ());
		Probe probe = Add (new Probe ());
		// IsLoaded has no Stop method, so firing this link only logs an error, and the Sync link
		// after it still fires.
		graph.link (wait, "Sync", loaded, "Stop");
		graph.link (wait, "Sync", loaded, "Sync");
		graph.link (loaded, "OnLoaded", probe, "Sync");
		Run<FlowgraphScene> ();
		// After Run's frame the wait is still running; its Sync output fires on the next frame,
		// and three more frames bring no second sync.
		Assert.Equal ((true, 0), (wait.isRunning, probe.synced));
		StandIn.Frame ();
		Assert.Equal ((false, 1), (wait.isRunning, probe.synced));
		Assert.Contains (StandIn.Logs, l => l.StartsWith ("Error") && l.Contains ("Stop"));
		StandIn.Frames (3);
		Assert.Equal (1, probe.synced);
	}

	[Fact]
	public void DataNodesMoveValuesAndTakeTheirBranches ()
	{
		// Saved from a separate PlayerInfo, while sharedInstance stays the empty one the
		// constructor made.
		new PlayerInfo { userName = "bob", userId = "u1" }.Save ();
		NewGraph ();
		GetUser getUser = Add (new GetUser ());
		SetUserId setUserId = Add (new SetUserId ());
		GetUserId getUserId = Add (new GetUserId ());
		graph.link (getUser, "Sync", setUserId, "Sync");
		// GetUser's userName feeds SetUserId's userId, so GetUserId reporting "bob" shows the
		// value passed through both nodes.
		graph.link (getUser, "userName", setUserId, "userId");
		graph.link (setUserId, "Sync", getUserId, "Sync");
		Probe[] gotId = Probes (getUserId, "userId", "OnSuccess");
		GetPlayerId getPlayerId = Add (new GetPlayerId ());
		Probe[] player = Probes (getPlayerId, "playerId", "OnSuccess", "OnFailed");
		Run<FlowgraphScene> ();
		Assert.Equal ("bob", gotId [0].got);
		// The fresh player has no playerId, so GetPlayerId took OnFailed: {OnSuccess, OnFailed}
		// synced {0, 1}.
		Assert.Equal (new[] { 0, 1 }, player.Select (p => p.synced));
		PlayerInfo.sharedInstance.playerId = "p9";
		getPlayerId.Sync ();
		Assert.Equal ("p9", player [0].got);

		// Clears what was saved above, so GetUserEx finds no stored user, takes OnNewUser and
		// gives the device name.
		StandIn.Reset ();
		NewGraph ();
		GetUserEx ex = Add (new GetUserEx ());
		Probe[] user = Probes (ex, "userName", "OnNewUser", "OnOldUser");
		Run<FlowgraphScene> ();
		Assert.Equal (SystemInfo.deviceName, user [0].got);
		new PlayerInfo { userName = "bob", userPass = "pw" }.Save ();
		ex.Sync ();
		// With a name and password saved, the second sync takes OnOldUser, which leaves one sync
		// on each branch.
		Assert.Equal (new[] { 1, 1 }, user.Select (p => p.synced));
	}

	[Fact]
	public void SetOrUpdateServerInfoHandsItsInputToPlayerInfo ()
	{
		NewGraph ();
		ServerInfo info = new ServerInfo { serverDate = System.DateTime.Now };
		Probe source = Add (new Probe ());
		source.setValue ("value", info);
		// The linked node passes the probe's ServerInfo to PlayerInfo as the same object; the
		// second, unlinked node has no input and logs the NULL error instead.
		graph.link (source, "value", Add (new SetOrUpdateServerInfo ()), "serverInfo");
		Add (new SetOrUpdateServerInfo ());
		Run<FlowgraphScene> ();
		Assert.Same (info, PlayerInfo.sharedInstance.clientInfo.serverInfo);
		Assert.Contains ("Error: Server Info is NULL!", StandIn.Logs);
	}

	[Fact]
	public void SceneNodesLoadTheirScenesWithData ()
	{
		string loaded = null;
		object data = null;
		string[] names = { "PVE", "Map", "Cutscene" };
		for (int i = 0; i < names.Length; i++) {
			string name = names [i];
			// Registered at indices 0 to 2 so that ESceneIDs.PVE, Map and Cutscene load these
			// names; each load records its name and the sceneData present at that moment.
			StandIn.RegisterScene (i, name, () => { loaded = name; data = SceneManager.sharedManager.sceneData; });
		}
		NewGraph ();
		// async = false loads within Run's frame; the Map change below is checked only after a
		// frame.
		Add (new ChangeScene { sceneId = ESceneIDs.PVE, async = false });
		Run<FlowgraphScene> ();
		Assert.Equal ("PVE", loaded);
		new ChangeScene { sceneId = ESceneIDs.Map }.Sync ();
		StandIn.Frame ();
		Assert.Equal ("Map", loaded);

		Probe source = Add (new Probe ());
		source.setValue ("value", "payload");
		Cutscene cutscene = Add (new Cutscene { cutsceneName = "intro", nextSceneId = ESceneIDs.Map });
		ChangeSceneExTutorial tutorial = Add (new ChangeSceneExTutorial { sceneId = ESceneIDs.PVE });
		graph.link (source, "value", cutscene, "data");
		graph.link (source, "value", tutorial, "sceneData");
		cutscene.Sync ();
		StandIn.Frame ();
		// The cutscene loads the Cutscene scene with data naming the next scene, the linked
		// payload and the cutscene name.
		SceneCutscene.SceneCutsceneData cut = (SceneCutscene.SceneCutsceneData)data;
		Assert.Equal (new object[] { "Cutscene", "Map", "payload", "intro" }, new[] { loaded, cut.nextSceneName, cut.nextSceneData, cut.cutsceneName });
		tutorial.Sync ();
		StandIn.Frame ();
		Assert.Equal (new object[] { "PVE", "payload" }, new[] { loaded, data });
		// Once R.LoggedIn is NoLogin, the tutorial node loads Map with null data instead of its
		// own scene and payload.
		R.LoggedIn = LoginMode.NoLogin;
		tutorial.Sync ();
		StandIn.Frame ();
		Assert.Equal (new object[] { "Map", null }, new[] { loaded, data });
	}

	[Fact]
	public void CheckTutorialStateSyncsByTheCurrentStep ()
	{
		GameObject go = Scene.Object ("tutorial");
		TutorialManager tutorial = Scene.Add<TutorialManager> (go);
		go.SetActive (true);
		tutorial.SkipToStep (TutorialStep.FIGHT_SLIDELEFT);
		NewGraph ();
		// The current step equals the range's upper end, so the check during Run takes OnActive,
		// which shows that end is included; after MAX_STEPS the check takes OnInactive.
		CheckTutorialState check = Add (new CheckTutorialState { from = TutorialStep.ToBattleScene, to = TutorialStep.FIGHT_SLIDELEFT });
		Probe[] probes = Probes (check, null, "OnActive", "OnInactive");
		Run<FlowgraphScene> ();
		tutorial.SkipToStep (TutorialStep.MAX_STEPS);
		check.Sync ();
		Assert.Equal (new[] { 1, 1 }, probes.Select (p => p.synced));
	}

	[Fact]
	public void MusicLoaderAndReadyNodesSetWhatTheyName ()
	{
		GameObject go = Scene.Object ("services");
		SoundManager sound = Scene.Add<SoundManager> (go);
		LoadingScreen loading = Scene.Add<LoadingScreen> (go, l => l.screen = Scene.Add<CanvasGroup> (go));
		Input2D input = Scene.Add<Input2D> (go, i => i.enabled = false);
		EventSystem events = Scene.Add<EventSystem> (go, e => e.enabled = false);
		Scene.Add<EventSystemHelper> (go, h => h.eventSystem = events);
		GameObject bar = Scene.Object ("bar", go.transform);
		Scene.Add<UILoadingBar> (go, b => { b.bar = bar; b.fill = Scene.Add<Image> (bar, i => i.fillAmount = 0); });
		go.SetActive (true);
		// sfx = false mutes only the music; music = false below leaves the music as it was and
		// disables sfx.
		new MuteMusic { sfx = false }.Sync ();
		Assert.Equal ((true, true), (sound.music.source.mute, sound.sfx.enabled));
		new MuteMusic { music = false }.Sync ();
		Assert.Equal ((true, false), (sound.music.source.mute, sound.sfx.enabled));
		R.Sfx = false;
		// UnMuteMusic unmutes the music, but sfx stays off because R.Sfx was cleared first.
		new UnMuteMusic ().Sync ();
		Assert.Equal ((false, false), (sound.music.source.mute, sound.sfx.enabled));

		new SetLoadingProgress { show = true, newRatio = 0.5f }.Sync ();
		StandIn.Run (1);
		Assert.Equal ((true, 0.5f), (bar.activeSelf, UILoadingBar.current.fill.fillAmount));
		// Hiding applies at once: the bar is off and the fill reads 0.2 without any time passing.
		new SetLoadingProgress { hide = true, newRatio = 0.2f }.Sync ();
		Assert.Equal ((false, 0.2f), (bar.activeSelf, UILoadingBar.current.fill.fillAmount));

		NewGraph ();
		SetReady ready = Add (new SetReady ());
		graph.link (ready, "Sync", Add (new HideLoader ()), "Sync");
		FlowgraphScene scene = Run<FlowgraphScene> ();
		// Input2D and EventSystem were disabled at setup, so finding them enabled after the fade
		// shows that HideLoader restored them along with the zero alpha.
		StandIn.Run (LoadingScreen.fadeTime + 0.1f);
		Assert.Equal ((true, 0f, true, true), (scene.isReady, loading.screen.alpha, input.enabled, events.enabled));
	}

	static UISpawner Spawner (GameObject prefab, Transform parent)
	{
		GameObject go = Scene.Object ("spawner", parent);
		UISpawner spawner = Scene.Add<UISpawner> (go, s => s.prefab = prefab);
		go.SetActive (true);
		return spawner;
	}

	[Fact]
	public void FlowgraphCanvasLaysOutTheGraphsNodes ()
	{
		GameObject anchor = StandIn.AsPrefab (Scene.Object ("anchor"));
		Scene.Add<UIFlowgraphAnchor> (anchor, a => a.textTitle = Scene.Add<Text> (anchor));
		GameObject node = StandIn.AsPrefab (Scene.Object ("node"));
		Scene.Add<RectTransform> (node);
		Scene.Add<UIFlowgraphNode> (node, n => { n.textTitle = Scene.Add<Text> (node); n.spawnerInputs = Spawner (anchor, node.transform); n.spawnerOutputs = Spawner (anchor, node.transform); });
		// canvasSize becomes the canvas RectTransform's sizeDelta.
		NewGraph ().canvasSize = new Vector2 (800, 600);
		Add (new GetPlayerId { position = new Vector2 (10, 20), size = new Vector2 (100, 50) });
		Add (new SetOrUpdateServerInfo ());
		GameObject go = Scene.Object ("canvas");
		RectTransform area = Scene.Add<RectTransform> (go);
		Scene.Add<UIFlowgraphCanvas> (go, c => { c.spawnerNodes = Scene.Add<UISpawner> (go, s => s.prefab = node); c.SelectedGraph = graph; });
		go.SetActive (true);
		StandIn.Frame ();
		Assert.Equal (new Vector2 (800, 600), area.sizeDelta);
		UIFlowgraphNode[] shown = go.transform.Cast<Transform> ().Select (t => t.GetComponent<UIFlowgraphNode> ()).ToArray ();
		Assert.Equal (new[] { "GetPlayerId", "SetOrUpdateServerInfo" }, shown.Select (n => n.textTitle.text));
		RectTransform rect = shown [0].GetComponent<RectTransform> ();
		// Node positions keep x and negate y, so (10, 20) is laid out at (10, -20), while size
		// passes through unchanged.
		Assert.Equal ((new Vector2 (10, -20), new Vector2 (100, 50)), (rect.anchoredPosition, rect.sizeDelta));
		// Inputs list only Sync; outputs list the two branches and then the playerId value, with
		// each spawner's anchors joined by spaces.
		Assert.Equal ("Sync|OnSuccess OnFailed playerId", string.Join ("|", new[] { shown [0].spawnerInputs, shown [0].spawnerOutputs }.Select (
			s => string.Join (" ", s.transform.Cast<Transform> ().Select (a => a.GetComponent<UIFlowgraphAnchor> ().textTitle.text)))));
	}

	[Fact]
	public void SceneIntroFadesEachFrameInAndOutThenGoesToLogin ()
	{
		bool login = false;
		StandIn.RegisterScene (0, "Login", () => login = true);
		GameObject go = Scene.Object ("intro");
		CanvasGroup[] frames = { Scene.Add<CanvasGroup> (go, c => c.alpha = 0), Scene.Add<CanvasGroup> (go, c => c.alpha = 0) };
		Scene.Add<SceneIntro> (go, s => { s.frames = frames; s.timePerFrame = 1; s.clamp = 1; });
		go.SetActive (true);
		// Each frame here advances a quarter second; alphas are rounded to three places before
		// comparing.
		StandIn.Frames (2, 0.25f);
		Assert.Equal (new[] { 0.707f, 0f }, frames.Select (f => (float)System.Math.Round (f.alpha, 3)));
		StandIn.Frames (4, 0.25f);
		Assert.Equal (new[] { 0f, 0.707f }, frames.Select (f => (float)System.Math.Round (f.alpha, 3)));
		// Eight frames, two seconds at one second per image, leave Login unloaded; the ninth frame
		// starts it.
		StandIn.Frames (2, 0.25f);
		bool before = login;
		StandIn.Frame (0.25f);
		Assert.Equal ((false, true), (before, login));
	}

	[Fact]
	public void LoginSceneLoadsThePlayerAndStartsCrashReporting ()
	{
		VersionAsset version = ScriptableObject.CreateInstance<VersionAsset> ();
		version.MajorVersion = 1;
		StandIn.RegisterResource ("version", version);
		new PlayerInfo { userId = "u7" }.Save ();
		NewGraph ();
		Run<LoginScene> ();
		Assert.Equal ("u7", (string)PlayerInfo.sharedInstance.userId);
		// The logged version 1.0.0 comes from the registered VersionAsset, and the user comes from
		// the saved PlayerInfo.
		Assert.Contains ("Log: CrashReporting.Init: project YOUR_CRASH_REPORTING_PROJECT_ID, version 1.0.0, user u7", StandIn.Logs);
	}
}
