/*
 * Builds a TriggerSystem from JSON in a TextAsset and checks it after frames: the first frame
 * loads the data, and later frames run the actions and the countdown timer. The tests cover enum
 * values given as numbers or names, rejection of bad data as a whole, action order with waits and
 * timer pauses, the timer's callbacks, a save-and-load round trip, and the comparison operators on
 * ints and floats.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using TriggerSystem;
using UnityEngine;
using Xunit;
using Triggers = TriggerSystem.TriggerSystem;

public class TriggerSystemTests
{
	/// <summary>
	/// Resets StandIn so that the logs asserted in each test hold only that test's output.
	/// </summary>
	public TriggerSystemTests ()
	{
		StandIn.Reset ();
	}

	/// <summary>
	/// The text asset is set while the object is inactive. Activating it afterwards lets the next
	/// frame run Start on the complete setup.
	/// </summary>
	static Triggers Build (string json)
	{
		GameObject go = Scene.Object ("triggers");
		Triggers triggers = Scene.Add<Triggers> (go, t => t.textAsset = new TextAsset (json));
		go.SetActive (true);
		return triggers;
	}

	[Fact]
	public void StartParsesTheTriggers ()
	{
		// Enum fields accept either numbers or names: player 1 reads as Cyan, condition type 9 as
		// CountdownTimer and action type 26 as Set. An action without "sp" keeps a null string.
		Triggers ts = Build ("""[{"player":1,"conditions":[{"tp":9,"op":"Less","fp":2.5}],"actions":[{"tp":"Comment","sp":"hi"},{"tp":26,"dp0":1}]}]""");
		StandIn.Frame ();
		Assert.True (ts.loaded);
		Trigger trigger = ts.triggers.Single ();
		Assert.Equal (Team.Cyan, trigger.team);
		Assert.Equal (new object[] { ConditionType.CountdownTimer, Operation.Less, 2.5f }, new object[] { trigger.conditions [0].type, trigger.conditions [0].operation, trigger.conditions [0].fParam });
		Assert.Equal (new[] { "hi", null }, trigger.actions.Select (a => a.sParam));
		Assert.Equal (new[] { ActionType.Comment, ActionType.Set }, trigger.actions.Select (a => a.type));
		Assert.Equal (1, trigger.actions [1].iParam);
	}

	[Theory]
	[InlineData ("[{\"player\":")]
	[InlineData ("{\"player\":1}")]
	[InlineData ("[{\"player\":\"Purple\"}]")]
	[InlineData ("[{\"actions\":[{\"dp0\":\"x\"}]}]")]
	[InlineData ("[{\"conditions\":[],\"actions\":[{\"tp\":\"Comment\",\"sp\":\"go\"}]},{\"player\":\"Purple\"}]")]
	public void BadTriggerDataLogsAnErrorAndStaysUnloaded (string json)
	{
		// Every case, from truncated JSON to one bad trigger after a good one, leaves no triggers
		// at all and exactly one error log.
		Triggers ts = Build (json);
		StandIn.Frame ();
		Assert.False (ts.loaded);
		Assert.Empty (ts.triggers);
		Assert.Equal (new[] { "Error: Error reading trigger data!" }, StandIn.Logs);
	}

	[Fact]
	public void TriggersRunTheirActionsInOrderOnceTheirConditionsHold ()
	{
		// The first trigger's actions run in order, with each Wait holding back the next action
		// for its seconds. The Never trigger never fires. The Always trigger, kept by
		// PreserveTrigger, is expected to log "tick" three times over these frames.
		Triggers ts = Build ("""
			[{"conditions":[],"actions":[{"tp":"Comment","sp":"go"},{"tp":"Set","dp0":1,"fp":3},{"tp":"Wait","fp":1},{"tp":"PauseTimer"},{"tp":"Wait","fp":1},{"tp":"UnpauseTimer"}]},
			 {"conditions":[{"tp":"CountdownTimer","op":"Less","fp":1}],"actions":[{"tp":"Comment","sp":"low"}]},
			 {"conditions":[{"tp":"Never"}],"actions":[{"tp":"Comment","sp":"never"}]},
			 {"conditions":[{"tp":"Always"}],"actions":[{"tp":"Comment","sp":"tick"},{"tp":"PreserveTrigger"}]}]
			""");
		// "go" is logged on the first half-second frame, but the timer starts only on the next
		// frame, at 3.
		StandIn.Frame (0.5f);
		Assert.Equal ("Log: go", StandIn.Logs [0]);
		Assert.False (ts.timer.started);
		StandIn.Frame (0.5f);
		Assert.True (ts.timer.started);
		Assert.Equal (3f, ts.timer.timeElapsed);
		StandIn.Frames (3, 0.5f);
		Assert.False (ts.timer.paused); // the Wait holds PauseTimer for its second
		StandIn.Frame (0.5f);
		Assert.True (ts.timer.paused);
		StandIn.Frames (4, 0.5f);
		Assert.False (ts.timer.paused);
		// The countdown shows 1 once the pause is over, and "low" (Less than 1) appears two frames
		// later.
		Assert.Equal (1f, ts.timer.timeElapsed);
		StandIn.Frame (0.5f);
		Assert.DoesNotContain ("Log: low", StandIn.Logs);
		StandIn.Frame (0.5f);
		Assert.Contains ("Log: low", StandIn.Logs);
		Assert.DoesNotContain ("Log: never", StandIn.Logs);
		Assert.Equal (3, StandIn.Logs.Count (l => l == "Log: tick"));
	}

	[Fact]
	public void CountdownTimerCountsDownRaisingItsCallbacks ()
	{
		// The 1-second countdown is paused and unpaused at once. timeElapsed counts down, with
		// 0.25 left after five quarter-second frames; the sixth frame ends the countdown, clears
		// started and raises ended last.
		Triggers ts = Build ("""[{"conditions":[],"actions":[{"tp":"Set","dp0":1,"fp":1},{"tp":"PauseTimer"},{"tp":"UnpauseTimer"}]}]""");
		List<string> events = new List<string> ();
		ts.timer.OnTimerStartedCallback += s => events.Add ("started " + s);
		ts.timer.OnTimerPausedCallback += p => events.Add ("paused " + p);
		ts.timer.OnTimerEndedCallback += () => events.Add ("ended");
		StandIn.Frames (5, 0.25f);
		Assert.Equal (0.25f, ts.timer.timeElapsed);
		Assert.False (ts.timer.finished);
		StandIn.Frame (0.25f);
		Assert.True (ts.timer.finished);
		Assert.False (ts.timer.started);
		Assert.Equal (new[] { "started 1", "paused True", "paused False", "ended" }, events);
	}

	[Fact]
	public void SaveToFileWritesJsonThatLoadReadsBack ()
	{
		// Covers awkward values: escaped quotes, a negative dp2, numeric team, condition type and
		// op, and an empty second trigger that must survive the round trip.
		Triggers ts = Build ("""[{"player":2,"conditions":[{"tp":9,"op":4,"fp":0.25,"dp":7}],"actions":[{"tp":1,"sp":"a \"b\"","dp2":-3,"fp":1.5}]},{"conditions":[],"actions":[]}]""");
		StandIn.Frame ();
		string path = Path.GetTempFileName ();
		ts.SaveToFile (path);
		Triggers copy = Build (File.ReadAllText (path));
		File.Delete (path);
		StandIn.Frame ();
		Assert.True (copy.loaded);
		Assert.Equal (2, copy.triggers.Count);
		Assert.Equal (ts.triggers.ToString (), copy.triggers.ToString ());
		Condition c = copy.triggers [0].conditions [0];
		TriggerSystem.Action a = copy.triggers [0].actions [0];
		// Numeric codes come back as named values: player 2 as Red and op 4 as LessOrEqual.
		Assert.Equal ((Team.Red, ConditionType.CountdownTimer, Operation.LessOrEqual, 0.25f, 7), (copy.triggers [0].team, c.type, c.operation, c.fParam, c.iParam));
		Assert.Equal ((ActionType.Comment, "a \"b\"", -3, 1.5f), (a.type, a.sParam, a.iParam2, a.fParam));
	}

	[Theory]
	[InlineData (Operation.Equal, 2, 2, true)]
	[InlineData (Operation.Equal, 2, 3, false)]
	[InlineData (Operation.Greater, 3, 2, true)]
	[InlineData (Operation.Greater, 2, 2, false)]
	[InlineData (Operation.GreaterOrEqual, 2, 2, true)]
	[InlineData (Operation.GreaterOrEqual, 1, 2, false)]
	[InlineData (Operation.Less, 1, 2, true)]
	[InlineData (Operation.Less, 2, 2, false)]
	[InlineData (Operation.LessOrEqual, 2, 2, true)]
	[InlineData (Operation.LessOrEqual, 3, 2, false)]
	[InlineData (Operation.Different, 1, 2, true)]
	[InlineData (Operation.Different, 2, 2, false)]
	[InlineData ((Operation)9, 2, 2, false)]
	public void EvaluateOperationComparesIntsAndFloats (Operation op, int left, int right, bool expected)
	{
		// Each row is checked twice, the second time with both sides shifted up by 0.5, so the int
		// and float forms must agree. The undefined operation 9 yields false.
		Assert.Equal (expected, Condition.evaluateOperation (left, op, right));
		Assert.Equal (expected, Condition.evaluateOperation (left + 0.5f, op, right + 0.5f));
	}
}
