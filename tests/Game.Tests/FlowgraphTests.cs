using flowgraph;
using flowgraph.nodes.common;
using flowgraph.nodes.saga.battle.panel;
using UnityEngine;
using Xunit;

public class FlowgraphTests
{
	public FlowgraphTests ()
	{
		StandIn.Reset ();
		IScene.CurrentScene = null;
	}

	[FlowgraphInput ("Sync")]
	class Count : Node
	{
		public int synced;

		public void Sync ()
		{
			synced++;
		}
	}

	// Runs a graph as a scene holding it does.
	public static FlowgraphScene Run (Graph graph)
	{
		GameObject go = Scene.Object ("scene");
		FlowgraphScene scene = Scene.Add<FlowgraphScene> (go, s => s.graph = graph);
		go.SetActive (true);
		return scene;
	}

	[Fact]
	public void WaitOneFrameSyncsOnTheNextFrameAndAnInputWithoutMethodOnlyLogs ()
	{
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		WaitOneFrame wait = graph.add (new WaitOneFrame ());
		IsLoaded loaded = graph.add (new IsLoaded ());
		Count count = graph.add (new Count ());
		graph.link (wait, "Sync", loaded, "Stop");
		graph.link (wait, "Sync", loaded, "Sync");
		graph.link (loaded, "OnLoaded", count, "Sync");
		Run (graph);
		StandIn.Frame ();
		Assert.True (wait.isRunning);
		Assert.Equal (0, count.synced);
		StandIn.Frame ();
		Assert.False (wait.isRunning);
		Assert.Equal (1, count.synced);
		Assert.Contains (StandIn.Logs, l => l.StartsWith ("Error") && l.Contains ("Stop"));
		StandIn.Frames (3);
		Assert.Equal (1, count.synced);
	}
}
