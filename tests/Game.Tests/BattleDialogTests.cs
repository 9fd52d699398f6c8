using Saga;
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Action = Saga.Database.Entities.Action;

public class BattleDialogTests : System.IDisposable
{
	BattleController controller;
	BattleHandler handler;
	BattlePanel panel;
	/// <summary>
	/// Set by Unit in the constructor; each unit's baloon is its first child, which is how Baloon
	/// finds it.
	/// </summary>
	BattleSlotBase knight, priest, orc, troll;

	// A battle scene (quest q1 in the Cave): two heroes, knight (Slot_1) and priest (Two), and two monsters, orc and
	// troll, each with its baloon; the panel with its skip and auto buttons, hints and info baloon; the tutorial.
	public BattleDialogTests ()
	{
		StandIn.Reset ();
		// Each test gets its own PlayerInfo, so a setting one test changes, such as the speed,
		// does not reach the next through sharedInstance.
		PlayerInfo.sharedInstance = new PlayerInfo ();
		BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Zero;
		// The tutorial object stays outside the battle object; several tests read
		// TutorialManager.Instance.CurrentStep to see that a dialog's Tutorial set ran.
		Scene.Add<TutorialManager> (new GameObject ("tutorial"));
		GameObject go = Scene.Object ("battle");
		handler = Scene.Add<BattleHandler> (go);
		panel = Scene.Add<BattlePanel> (go, p => {
			// Entries 0 and 1 stay null; the tests use only 2 (skip) and 3 (auto), as
			// SetActionsEachDoTheirPart reads them.
			p.controls = new[] { null, null, Control (go, "skip"), Control (go, "auto") };
			p.hintTap = Child (go, "tap").transform;
			p.hintHold = Child (go, "hold").transform;
			p.hintMove = Child (go, "move").transform;
			p.baloonInfo = Control (go, "info");
			p.baloonInfoText = Scene.Add<Text> (p.baloonInfo.gameObject);
		});
		GameObject[] heroes = { Child (go, "p1"), Child (go, "p2") };
		GameObject[] monsters = { Child (go, "p3"), Child (go, "p4") };
		controller = Scene.Add<BattleController> (go, c => {
			// The quest and location conditions are checked against these: questId 'q1' is
			// expected to hold and locationName 'Forest' not.
			c.battle = new BattleInfoBase { SubQuestId = "q1", LocationName = "Cave" };
			c.battlePanel = panel;
			c.playerUnitsSlots = heroes;
			c.hostileMonstersSlots = monsters;
			c.timeForAction = 0.2f;
		});
		knight = Unit<BattleSlotUnit> (heroes [0], "knight", Slots.Slot_1, Relation.Player);
		priest = Unit<BattleSlotUnit> (heroes [1], "priest", Slots.Two, Relation.Player);
		orc = Unit<BattleSlotMonster> (monsters [0], "orc", Slots.FrontLeftMonster, Relation.Enemies);
		troll = Unit<BattleSlotMonster> (monsters [1], "troll", Slots.FrontCenterMonster, Relation.Enemies);
		// Switched on only after every component, child and unit is wired.
		go.SetActive (true);
	}

	// The tutorial's target slot is static: the other tests find it as it was.
	public void Dispose ()
	{
		BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Zero;
	}

	static GameObject Child (GameObject parent, string name)
	{
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent.transform);
		// Each new child sits at an x equal to its parent's child count, the first at 1 and the
		// second at 2, so siblings never share a position and the position asserts can tell units
		// and hints apart.
		go.transform.localPosition = new Vector3 (parent.transform.childCount, 0, 0);
		return go;
	}

	static RectTransform Control (GameObject parent, string name)
	{
		GameObject go = Child (parent, name);
		go.AddComponent<Button> ();
		// Adding RectTransform turns the child's Transform into one, which the panel fields take;
		// the Button is what the skip control's interactable assert reads.
		return go.AddComponent<RectTransform> ();
	}

	/// <summary>
	/// Puts a unit of type T in a new child of place, with its slot, its relation and a center at
	/// its own transform, a hidden baloon as its first child and the helper that shows it, then
	/// initializes it from a one-skill entity.
	/// </summary>
	static T Unit<T> (GameObject place, string id, Slots slot, Relation relation) where T : BattleSlotBase
	{
		GameObject go = Child (place, id);
		T unit = go.AddComponent<T> ();
		unit.slot = slot;
		unit.relation = relation;
		unit.center = go.transform;
		GameObject baloon = Child (go, "baloon");
		// Baloons start hidden, so activeSelf tells whether a dialog has opened one.
		baloon.SetActive (false);
		// Heroes get a BattleSlotUnitHelper and monsters a BattleSlotMonsterHelper, which the cast
		// below relies on.
		BattleSlotUnitHelper helper = typeof(T) == typeof(BattleSlotUnit) ? go.AddComponent<BattleSlotUnitHelper> () : go.AddComponent<BattleSlotMonsterHelper> ();
		helper.baloon = baloon;
		helper.baloonText = baloon.AddComponent<Text> ();
		if (unit is BattleSlotUnit) {
			unit.AsUnit.helper = helper;
		} else {
			unit.AsMonster.helper = (BattleSlotMonsterHelper)helper;
		}
		Unit entity = new Unit { CharacterID = id, Strength = 1, Vitality = 3 };
		// The single skill, cooldown 1, aims at enemies with power 100; as the knight's active
		// skill, it is what kills the orc in ConditionsGateTheirDialogs.
		entity.Skills.Add (new SkillInfo { Cooldown = 1, mainAction = new Action { Relation = Relation.Enemy, Power = 100 } });
		unit.Initialize (entity, BalanceAsset.Instance);
		return unit;
	}

	// The dialog controller joins the scene with the test's dialogs, and the battle starts.
	void StartBattle (string dialogs)
	{
		GameObject go = Scene.Object ("dialogs");
		// The root element is added here, so each test passes only its dialog elements.
		Scene.Add<BattleDialogController> (go, d => d.dialogsXml = new TextAsset ("<dialogs>" + dialogs + "</dialogs>"));
		go.SetActive (true);
		// Start dialogs run within this call: the first test already sees time stopped when
		// StartBattle returns, so the dialog controller has to be active before it.
		handler.callBattleStarted (Relation.Player);
	}

	static GameObject Baloon (BattleSlotBase unit)
	{
		return unit.transform.GetChild (0).gameObject;
	}

	[Fact]
	public void AnExclusiveStartDialogStopsTimeWhileItRunsThenGivesBackThePlayersSpeed ()
	{
		// Speed 1 is expected back as a timeScale of 2 once the dialog ends.
		PlayerInfo.sharedInstance.settings.speed = 1;
		StartBattle ("<dialog trigger='Start' options='Exclusive'><baloon relation='Self' slot='Two' text='Hi' time='1' wait='true'/></dialog>");
		Assert.Equal (0, Time.timeScale);
		Assert.True (Baloon (priest).activeSelf);
		// The baloon's time of 1 s counts while timeScale is 0: at 0.9 s the dialog still holds,
		// and at 1.1 s it has ended.
		StandIn.Run (0.9f);
		Assert.Equal (0, Time.timeScale);
		StandIn.Run (0.2f);
		Assert.Equal (2, Time.timeScale);
		Assert.False (Baloon (priest).activeSelf);
	}

	[Fact]
	public void ABaloonShowsOverItsUnitAndClosesOnAClickAfterHalfASecond ()
	{
		StartBattle ("<dialog trigger='Start'><baloon relation='Self' slot='Slot_1' text='Follow me' time='5' wait='true'/>"
			+ "<baloon characterId='troll' text='Grr' time='5' wait='true'/></dialog>");
		Assert.Equal ("Follow me", Baloon (knight).GetComponent<Text> ().text);
		// A click 0.3 s after the baloon opens leaves it up; a second click at 0.6 s closes it.
		StandIn.Run (0.3f);
		StandIn.Click ();
		StandIn.Frame ();
		Assert.True (Baloon (knight).activeSelf);
		StandIn.Run (0.3f);
		StandIn.Click ();
		StandIn.Frame ();
		Assert.False (Baloon (knight).activeSelf);
		// Closing the first baloon opens the next, which finds the troll by characterId instead of
		// relation and slot.
		Assert.True (Baloon (troll).activeSelf);
		Assert.Equal ("Grr", Baloon (troll).GetComponent<Text> ().text);
		StandIn.Run (0.6f);
		// A touch tap closes a baloon just as a click does.
		StandIn.Tap ();
		StandIn.Frame ();
		Assert.False (Baloon (troll).activeSelf);
	}

	[Fact]
	public void APingSwellsItsUnitAndLetsItGo ()
	{
		StartBattle ("<dialog trigger='Start'><ping relation='Enemy' slot='FrontLeftMonster'/></dialog>");
		// One second in, the pinged orc has swollen past 1.9 while the troll keeps scale 1; by 2.1
		// s the orc is back at 1.
		StandIn.Run (1f);
		Assert.True (orc.transform.localScale.x > 1.9f);
		Assert.Equal (1, troll.transform.localScale.x);
		StandIn.Run (1.1f);
		Assert.Equal (1, orc.transform.localScale.x);
	}

	[Fact]
	public void SetActionsEachDoTheirPart ()
	{
		// Taken before the battle, because the Position set moves the priest to Slot_1 and the
		// knight to this spot.
		Vector3 priestAt = priest.center.position;
		StartBattle ("<dialog trigger='Start'>"
			+ "<set type='UI' id='Skip' enable='false'/><set type='UI' id='Auto' visible='false'/><set type='Override' id='Tutorial'/>"
			+ "<set type='Slot' relation='Self' slot='Slot_1' enable='false' slotCanDragTo='Two'/>"
			+ "<set type='Target' relation='Enemy' slot='FrontCenterMonster'/><set type='Cooldown' characterId='priest' cooldown='2'/>"
			+ "<set type='Stat' characterId='orc' stat='HP' target='base' value='50'/><set type='Stat' characterId='orc' stat='HP' value='5'/>"
			+ "<set type='Stat' characterId='orc' stat='HP' target='active' value='-10'/>"
			+ "<set type='Hint' relation='Self' slot='Two' slotTo='Slot_1'/><set type='Info' characterId='troll' text='The boss'/>"
			+ "<set type='Position' relation='Self' slot='Slot_1' slotTo='Two'/><set type='Tutorial' state='MAX_STEPS'/></dialog>");
		RectTransform skip = panel.controls [2], auto = panel.controls [3];
		Assert.True (skip.gameObject.activeSelf);
		Assert.False (skip.GetComponent<Button> ().interactable);
		Assert.False (auto.gameObject.activeSelf);
		Assert.Equal (BattlePanel.PanelFlags.Tutorial, panel.overrideFlags);
		Assert.False (knight.inputEnabled);
		Assert.Equal (Slots.Two, knight.AsUnit.slotsCanDragTo);
		Assert.Same (troll, controller.AllSlots.FindSelectedTarget (knight, true));
		Assert.Equal (2, priest.Cooldown);
		Assert.Equal (45, orc.statsActual.HP);
		// The Hint from Two to Slot_1 shows the move hint at the priest's place, and the Info text
		// is placed over the troll's center.
		Assert.True (panel.hintMove.gameObject.activeSelf);
		Assert.Equal (priestAt, panel.hintMove.position);
		Assert.Equal ("The boss", panel.baloonInfoText.text);
		Assert.Equal (troll.center.position, panel.baloonInfo.position);
		// The Position set swaps the two heroes: each slot now holds the other, and the knight
		// stands where the priest was.
		Assert.Same (priest, controller.AllSlots.AtSlot (Slots.Slot_1));
		Assert.Same (knight, controller.AllSlots.AtSlot (Slots.Two));
		Assert.Equal (priestAt, knight.center.position);
		Assert.Equal (TutorialStep.MAX_STEPS, TutorialManager.Instance.CurrentStep);
	}

	[Fact]
	public void PushingSkipAndAUnitBecomingChargedRunTheirDialogs ()
	{
		priest.Skills.Add (new SkillInfo ());
		StartBattle ("<dialog trigger='Skip'><relation relation='Enemy'/><set type='Tutorial' state='FIGHT_SLIDELEFT'/></dialog>"
			+ "<dialog trigger='Charge'><character characterId='priest'/><set type='Tutorial' state='MAX_STEPS'/></dialog>");
		// The Skip dialog's condition names Enemy, and the turn is set to Enemy before skip is
		// pushed.
		panel.setTurn (Relation.Enemy);
		panel.pushSkip ();
		Assert.Equal (TutorialStep.FIGHT_SLIDELEFT, TutorialManager.Instance.CurrentStep);
		// The Charge dialog names the priest; this call, not the skip, is what moves the step to
		// MAX_STEPS.
		priest.decreaseChargeCooldown ();
		Assert.Equal (TutorialStep.MAX_STEPS, TutorialManager.Instance.CurrentStep);
	}

	// Events in turn: the start, a tap on the knight, the shop pop-up shown and closed, the knight killing the orc.
	[Theory]
	[InlineData ("Select", "<slot slot='Slot_1'/>", true)]
	[InlineData ("Select", "<slot slot='Two'/>", false)]
	[InlineData ("Select", "<slot op='Sideways' slot='Slot_1'/>", true)]
	[InlineData ("Select", "<relation relation='Enemy' op='Not'/>", true)]
	[InlineData ("Select", "<character characterId='priest'/>", false)]
	[InlineData ("Start", "<cooldown relation='Self' slot='Two' op='Greater' cooldown='0'/>", false)]
	[InlineData ("Start", "<canMove characterId='orc' value='true'/>", true)]
	[InlineData ("Start", "<health relation='Enemy' slot='FrontCenterMonster' op='GreaterOrEqual' health='100'/>", true)]
	[InlineData ("Start", "<exists characterId='dragon'/>", false)]
	[InlineData ("Start", "<quest questId='q1'/>", true)]
	[InlineData ("Start", "<location locationName='Forest'/>", false)]
	[InlineData ("Start", "<tutorial step='NA'/>", true)]
	[InlineData ("PopUp", "<popup id='shop' closed='true'/>", true)]
	[InlineData ("PopUp", "<popup id='bag'/>", false)]
	[InlineData ("Death", "<death relation='Enemy' slot='FrontLeftMonster'/>", true)]
	[InlineData ("Death", "<death relation='Enemy' slot='FrontLeftMonster' op='Not'/>", false)]
	[InlineData ("Death", "<death characterId='troll'/>", false)]
	public void ConditionsGateTheirDialogs (string trigger, string condition, bool runs)
	{
		// Whatever the trigger, the same events follow in the same order, so only the trigger and
		// the condition decide whether the step reaches MAX_STEPS. For example, the knight in
		// Slot_1 is the one selected, so a Select on slot Two fails; the skill kills the orc only,
		// so a death of the troll fails.
		StartBattle ("<dialog trigger='" + trigger + "'>" + condition + "<set type='Tutorial' state='MAX_STEPS'/></dialog>");
		controller.SelectCaster (knight);
		PanelPopUpHelper shop = Scene.Add<PanelPopUpHelper> (new GameObject ("shop"), p => p.popUpId = "shop");
		shop.showDialog ();
		shop.hideDialog ();
		knight.performSkill (knight.ActiveSkill, controller.AllSlots.FindAffectedTargets (knight, orc, true), orc);
		Assert.Equal (runs, TutorialManager.Instance.CurrentStep == TutorialStep.MAX_STEPS);
		// Only the Sideways case expects an error in the log, yet its dialog is still expected to
		// run.
		Assert.Equal (condition.Contains ("Sideways"), StandIn.Logs.Exists (l => l.StartsWith ("Error")));
	}

	[Theory]
	[InlineData (2, 2, DialogConditionOperator.Equal, true)]
	[InlineData (1, 2, DialogConditionOperator.Less, true)]
	[InlineData (2, 2, DialogConditionOperator.LessOrEqual, true)]
	[InlineData (1, 2, DialogConditionOperator.GreaterOrEqual, false)]
	[InlineData (3, 2, DialogConditionOperator.Greater, true)]
	[InlineData (2, 2, DialogConditionOperator.Not, false)]
	[InlineData (0.5f, 0.5f, DialogConditionOperator.Less, false)]
	[InlineData (0.5f, 0.5f, DialogConditionOperator.LessOrEqual, true)]
	[InlineData (0.5f, 0.4f, DialogConditionOperator.GreaterOrEqual, true)]
	[InlineData (0.5f, 0.4f, DialogConditionOperator.Not, true)]
	[InlineData (true, true, DialogConditionOperator.Equal, true)]
	[InlineData (true, false, DialogConditionOperator.Not, true)]
	[InlineData (false, true, DialogConditionOperator.Less, false)]
	[InlineData ("a", "a", DialogConditionOperator.Equal, true)]
	[InlineData ("a", "b", DialogConditionOperator.Not, true)]
	[InlineData ("b", "a", DialogConditionOperator.Greater, false)]
	public void EvaluateValueAppliesEachOperatorToEachType (object left, object right, DialogConditionOperator op, bool expected)
	{
		// Both values are cast by the left value's runtime type, so they must share it. In the
		// cases, Not means unequal, 0.5 Less 0.5 fails where LessOrEqual holds, and Less on false
		// against true and Greater on 'b' against 'a' are both expected false.
		bool result = left is int ? IDialogCondition.evaluateValue ((int)left, (int)right, op)
			: left is float ? IDialogCondition.evaluateValue ((float)left, (float)right, op)
			: left is bool ? IDialogCondition.evaluateValue ((bool)left, (bool)right, op)
			: IDialogCondition.evaluateValue ((string)left, (string)right, op);
		Assert.Equal (expected, result);
	}
}
