using System.Collections.Generic;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using flowgraph;
using flowgraph.nodes.saga.battle;
using flowgraph.nodes.saga.battle.events;
using UnityEngine;
using Xunit;
using Action = Saga.Database.Entities.Action;

public class BattleTests
{
	BattleController controller;
	BattleHandler handler;
	BattlePanel panel;
	BattleSlotBase knight, priest, orc, troll;
	List<string> events = new List<string> ();
	SendTurnStarted turnStart = new SendTurnStarted ();
	SelectTarget target;
	PerformSkill perform;
	Synced performed = new Synced (), skipped = new Synced ();

	[FlowgraphInput ("Sync")]
	class Synced : Node
	{
		public int count;

		public void Sync ()
		{
			count++;
		}
	}

	// A battle scene as a host builds it: controller, handler and panel, two heroes (HP 30) and two monsters
	// (HP 20) on their places. The knight strikes a monster (10 + his strength 5), the priest heals all heroes by 8,
	// the monsters bite a hero (4 + strength 1).
	public BattleTests ()
	{
		StandIn.Reset ();
		PlayerInfo.sharedInstance = new PlayerInfo ();
		IScene.CurrentScene = null;
		GameObject go = Scene.Object ("battle");
		handler = Scene.Add<BattleHandler> (go);
		panel = Scene.Add<BattlePanel> (go);
		GameObject[] heroes = { Place (go), Place (go) };
		GameObject[] monsters = { Place (go), Place (go) };
		controller = Scene.Add<BattleController> (go, c => {
			c.battle = new BattleInfoBase ();
			c.battlePanel = panel;
			c.playerUnitsSlots = heroes;
			c.hostileMonstersSlots = monsters;
			c.timeForAction = 0.2f;
		});
		knight = Unit<BattleSlotUnit> (heroes [0], "knight", Slots.Slot_1, Relation.Player);
		priest = Unit<BattleSlotUnit> (heroes [1], "priest", Slots.Two, Relation.Player);
		orc = Unit<BattleSlotMonster> (monsters [0], "orc", Slots.FrontLeftMonster, Relation.Enemies);
		troll = Unit<BattleSlotMonster> (monsters [1], "troll", Slots.FrontCenterMonster, Relation.Enemies);
		go.SetActive (true);
		// Vitality 3 gives HP 30 and vitality 2 gives HP 20. The knight hits for 10 + 5 = 15, a
		// monster bites for 4 + 1 = 5.
		knight.Initialize (Entity (5, 3, Skill (Relation.Enemy, 10, 0)), BalanceAsset.Instance);
		priest.Initialize (Entity (0, 3, Skill (Relation.Self, 8, SlotFlags.AreaOfEffect)), BalanceAsset.Instance);
		orc.Initialize (Entity (1, 2, Skill (Relation.Enemy, 4, 0)), BalanceAsset.Instance);
		troll.Initialize (Entity (1, 2, Skill (Relation.Enemy, 4, 0)), BalanceAsset.Instance);
		// A null caster, as with an item, is recorded as "item".
		handler.OnSkillPerformStarted += (c, t, s) => events.Add ("started " + (c ? c.name : "item"));
		handler.OnMainActionStarted += (c, t, s, a) => events.Add ("main " + t.name);
		handler.OnActionPerformed += (c, t, a, flag, power) => events.Add (string.Format ("action {0} {1} {2}", t.name, power, flag));
		handler.OnUnitKilled += (c, t) => events.Add ("killed " + t.name);
		handler.OnSkillPerformed += (c, t, s) => events.Add ("performed " + t.name);
	}

	// The turn's graph: its start -> select (a caster, or an item) -> SelectTarget (deselected: select again) -> PerformSkill,
	// run by a scene.
	T Turn<T> (T select, string onSelected) where T : Node
	{
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		graph.add (turnStart);
		graph.add (select);
		target = graph.add (new SelectTarget ());
		perform = graph.add (new PerformSkill ());
		graph.add (performed);
		graph.add (skipped);
		graph.link (turnStart, "Sync", select, "Sync");
		graph.link (select, onSelected, target, "Sync");
		// Deselecting the target returns to the selection step.
		graph.link (target, "OnDeselected", select, "Sync");
		graph.link (select, "caster", target, "Unit");
		graph.link (select, "skill", perform, "skill");
		graph.link (select, "OnSkipped", skipped, "Sync");
		graph.link (target, "OnSelected", perform, "Sync");
		graph.link (target, "caster", perform, "caster");
		graph.link (target, "target", perform, "target");
		graph.link (perform, "OnSkillPerformed", performed, "Sync");
		FlowgraphTests.Run (graph);
		StandIn.Frame ();
		return select;
	}

	static GameObject Place (GameObject battle)
	{
		GameObject go = new GameObject ("place");
		go.transform.SetParent (battle.transform);
		return go;
	}

	static T Unit<T> (GameObject place, string name, Slots slot, Relation relation) where T : BattleSlotBase
	{
		GameObject go = Scene.Object (name, place.transform);
		go.SetActive (true);
		return Scene.Add<T> (go, s => { s.slot = slot; s.relation = relation; s.center = go.transform; });
	}

	static Unit Entity (float strength, float vitality, SkillInfo skill)
	{
		Unit unit = new Unit { Strength = strength, Vitality = vitality };
		unit.Skills.Add (skill);
		return unit;
	}

	static SkillInfo Skill (Relation relation, float power, SlotFlags target)
	{
		// Every skill has a cooldown of 1.
		return new SkillInfo { Cooldown = 1, mainAction = new Action { Relation = relation, Power = power, Target = target } };
	}

	[Fact]
	public void ATurnSelectsTheCasterAndTargetAndPerformsTheSkill ()
	{
		Turn (new SelectCaster (), "OnSelected");
		controller.SelectCaster (knight);
		Assert.Same (knight, target.getInputValue ("Unit"));
		Assert.Same (knight.ActiveSkill, perform.getInputValue ("skill"));
		// For the knight's enemy skill, heroes stay inactive and both monsters become targets.
		Assert.Equal (new[] { BattleSlotStates.Inactive, BattleSlotStates.Inactive, BattleSlotStates.Target, BattleSlotStates.Target }, controller.AllSlots.ConvertAll (s => s.State));

		// The priest is not a valid target for this skill, so nothing is performed.
		controller.SelectTarget (priest);
		Assert.False (perform.isRunning);
		controller.SelectTarget (orc);
		Assert.Same (knight, perform.getInputValue ("caster"));
		Assert.Same (orc, perform.getInputValue ("target"));
		// HP drops at once (20 - 15 = 5), but the events and the OnSkillPerformed sync come only
		// after the 0.2 s timeForAction.
		Assert.Equal (5, orc.statsActual.HP);
		Assert.Equal (0, performed.count);
		StandIn.Run (0.3f);
		Assert.Equal (new[] { "started knight", "main orc", "action orc -15 0", "performed orc" }, events);
		Assert.Equal (1, performed.count);

		turnStart.Sync ();
		controller.SelectCaster (knight);
		controller.SelectTarget (orc);
		StandIn.Run (0.3f);
		// Entries 4 and 5 are this turn's start and main action. The hit reports -5, only the HP
		// the orc had left.
		Assert.Equal (new[] { "action orc -5 Killed", "killed orc", "performed orc" }, events.GetRange (6, 3));
		Assert.False (orc.Alive);
		Assert.Equal (1, knight.kills);
		Assert.Equal (2, performed.count);
	}

	[Fact]
	public void ACasterOnCooldownIsRefusedAMonsterShowsWhomItThreatensAndSkipSkips ()
	{
		Turn (new SelectCaster (), "OnSelected");
		knight.setActualCooldown (1);
		controller.SelectCaster (knight);
		// A caster with a cooldown of 1 is refused with a logged error.
		Assert.Contains ("Error: Caster can't move?! Alive=True Entity=True Cooldown=1", StandIn.Logs);
		Assert.False (target.isRunning);

		// Selecting a monster marks the heroes it threatens as Taunted and starts no target
		// selection.
		controller.SelectCaster (orc);
		Assert.Equal (BattleSlotStates.Taunted, knight.State);
		Assert.Equal (BattleSlotStates.Taunted, priest.State);
		Assert.False (target.isRunning);

		panel.pushSkip ();
		Assert.Equal (1, skipped.count);
	}

	[Fact]
	public void AutoSkipSkipsWhenNoneCanMoveAndAutoFightChoosesCasterAndTarget ()
	{
		PlayerInfo.sharedInstance.settings.autoSkip = true;
		knight.setActualCooldown (2);
		priest.setActualCooldown (2);
		Turn (new SelectCaster (), "OnSelected");
		// With auto skip on and both heroes on cooldown, the turn is skipped without input.
		Assert.Equal (1, skipped.count);

		turnStart.Sync ();
		Assert.False (target.isRunning);
		// Auto fight picks the knight and the orc by itself.
		panel.toggleAutofightValue ();
		StandIn.Run (0.3f);
		Assert.Equal (new[] { "started knight", "main orc", "action orc -15 0", "performed orc" }, events);
		Assert.Equal (1, performed.count);
	}

	[Fact]
	public void ACooldown2SkillIsRefusedAtItsSidesNextTurnStartAndActsAtTheOneAfter ()
	{
		knight.ActiveSkill.Cooldown = 2;
		orc.setActualCooldown (1);
		Turn (new SelectCaster (), "OnSelected");
		controller.SelectCaster (knight);
		controller.SelectTarget (orc);
		StandIn.Run (0.3f);
		turnStart.Sync ();
		controller.SelectCaster (knight);
		Assert.False (target.isRunning);
		panel.pushSkip ();
		turnStart.Sync ();
		controller.SelectCaster (knight);
		controller.SelectTarget (orc);
		StandIn.Run (0.3f);
		// The orc's cooldown of 1 is unchanged: these turn starts do not count it down.
		Assert.Equal (new[] { 2, 1, 2, 1 }, new[] { performed.count, skipped.count, knight.Cooldown, orc.Cooldown });
	}

	[Fact]
	public void AfterADeselectOfTheCasterOrTheItemNoSlotIsLeftMarked ()
	{
		// A slot is clear when it is inactive and not marked as an area target.
		bool clear () => controller.AllSlots.TrueForAll (s => s.State == BattleSlotStates.Inactive && !s.IsAOETarget);
		Turn (new SelectCaster (), "OnSelected");
		controller.SelectCaster (priest);
		controller.DeselectCaster (priest);
		Assert.True (clear ());
		controller.SelectItem (new InventoryItemInfo { skillInfo = Skill (Relation.Enemy, 3, SlotFlags.AreaOfEffect) });
		Assert.False (clear ());
		controller.DeselectItem ();
		Assert.True (clear ());
	}

	[Fact]
	public void AnItemIsUsedWithoutCasterItsActionsOverFrames ()
	{
		InventoryItemInfo potion = new InventoryItemInfo { itemID = "potion", name = "Potion" };
		potion.skillInfo = new SkillInfo { mainAction = new Action { Relation = Relation.Self, Power = 10 } };
		potion.skillInfo.actions.Add (new Action { Relation = Relation.Enemy, Power = 3, Target = SlotFlags.AreaOfEffect });
		Turn (new SelectCasterOrItem (), "OnSelectedItem");
		// The orc's bite leaves the knight at 25 HP, so the potion's heal of 10 reports only the 5
		// up to 30.
		orc.performSkill (orc.ActiveSkill, controller.AllSlots.FindAffectedTargets (orc, knight, true), knight);
		StandIn.Run (0.3f);
		events.Clear ();

		controller.SelectItem (potion);
		// An item has no caster unit.
		Assert.Null (target.getInputValue ("Unit"));
		Assert.Same (potion.skillInfo, perform.getInputValue ("skill"));
		Assert.Equal (BattleSlotStates.Target, priest.State);
		Assert.Equal (BattleSlotStates.Inactive, orc.State);

		controller.SelectTarget (knight);
		Assert.Equal (new[] { "started item", "main knight", "action knight 5 0" }, events);
		// The item's area action reaches each monster after the main action, and the sync comes
		// after another step.
		StandIn.Run (0.25f);
		Assert.Equal (new[] { "action orc -3 0", "action troll -3 0" }, events.GetRange (3, 2));
		Assert.Equal (0, performed.count);
		StandIn.Run (0.25f);
		Assert.Equal ("performed knight", events [5]);
		// The item's actions take the item's name as their title.
		Assert.Equal ("Potion", potion.skillInfo.actions [0].getTitleId ());
		Assert.Equal (1, performed.count);
	}

	[Fact]
	public void TargetsFollowTheActionsSideAndFlagsAndSkipTheDead ()
	{
		BattleSlots all = controller.AllSlots;
		Assert.Equal (new[] { orc, troll }, all.FindPossibleTargets (knight, true));
		Assert.Equal (new[] { knight, priest }, all.FindPossibleTargets (orc, true));
		Assert.Equal (new[] { knight, priest }, all.FindPossibleTargets (priest, true));
		Assert.Equal (new[] { troll }, all.FindAffectedTargets (knight, troll, true));
		Assert.Empty (all.FindAffectedTargets (knight, priest, true));
		// With no target given, the first monster is chosen.
		Assert.Equal (new[] { orc }, all.FindAffectedTargets (knight, null, true));
		Assert.Equal (new[] { knight, priest }, all.FindAffectedTargets (priest, priest, true));
		// The knight cannot target himself with an enemy action.
		Assert.Empty (all.WithTarget (knight, knight.ActiveSkill.mainAction, knight.ActiveSkill.mainAction.Target));

		orc.Alive = false;
		Assert.Equal (new[] { troll }, all.FindPossibleTargets (knight, true));
		// With the orc dead, the selected target falls to the troll.
		Assert.Same (troll, all.FindSelectedTarget (knight, true));
	}

	[Fact]
	public void TheCasterFoundCanMovePrefersTheSelectedOneAndGoesOnCooldownOnceItActed ()
	{
		BattleSlots all = controller.AllSlots;
		Assert.Same (knight, all.FindCaster (Relation.Player, true));
		controller.SelectedSlot = priest;
		// With false, only the selected slot is considered, and it must be able to move.
		Assert.Same (priest, all.FindCaster (Relation.Player, false));
		priest.Alive = false;
		Assert.Null (all.FindCaster (Relation.Player, false));
		Assert.Same (knight, all.FindCaster (Relation.Player, true));
		Assert.Same (orc, all.FindCaster (Relation.Enemies, true));

		knight.performSkill (knight.ActiveSkill, all.FindAffectedTargets (knight, orc, true), orc);
		StandIn.Run (0.3f);
		Assert.Equal (1, knight.Cooldown);
		Assert.False (knight.canMove ());
		// The knight is on cooldown and the priest is dead, so no hero can act.
		Assert.Null (all.FindCaster (Relation.Player, true));
	}

	[Fact]
	public void AFriendlyAreaActionHealsItsWholeSideUpToTheBaseHP ()
	{
		BattleSlots all = controller.AllSlots;
		orc.performSkill (orc.ActiveSkill, all.FindAffectedTargets (orc, knight, true), knight);
		priest.performSkill (priest.ActiveSkill, all.FindAffectedTargets (priest, priest, true), priest);
		// The bite takes the knight to 25. The heal of 8 is capped at 30: +5 for the knight and 0
		// for the full priest.
		Assert.Equal (new[] { "action knight -5 0", "action knight 5 0", "action priest 0 0" }, events.FindAll (e => e.StartsWith ("action")));
		Assert.Equal (30, knight.statsActual.HP);
	}
}
