using System.Collections.Generic;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using Saga.Database.Entities.Enums;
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

	// A battle scene as a host builds it: controller, handler and panel, two heroes (HP 30) and two monsters
	// (HP 20) on their places. The knight strikes a monster (10 + his strength 5), the priest heals all heroes by 8,
	// the monsters bite a hero (4 + strength 1).
	public BattleTests ()
	{
		StandIn.Reset ();
		GameObject go = Scene.Object ("battle");
		handler = Scene.Add<BattleHandler> (go);
		panel = Scene.Add<BattlePanel> (go);
		GameObject[] heroes = { Place (go), Place (go) };
		GameObject[] monsters = { Place (go), Place (go) };
		controller = Scene.Add<BattleController> (go, c => {
			c.battle = new BattleInfoBase { PlayerLevel = 3 };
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
		knight.Initialize (Entity (5, 3, Skill (Relation.Enemy, 10, 0)), BalanceAsset.Instance);
		priest.Initialize (Entity (0, 3, Skill (Relation.Self, 8, SlotFlags.AreaOfEffect)), BalanceAsset.Instance);
		orc.Initialize (Entity (1, 2, Skill (Relation.Enemy, 4, 0)), BalanceAsset.Instance);
		troll.Initialize (Entity (1, 2, Skill (Relation.Enemy, 4, 0)), BalanceAsset.Instance);
		handler.OnSkillPerformStarted += (c, t, s) => events.Add ("started " + c.name);
		handler.OnMainActionStarted += (c, t, s, a) => events.Add ("main " + t.name);
		handler.OnActionPerformed += (c, t, a, flag, power) => events.Add (string.Format ("action {0} {1} {2}", t.name, power, flag));
		handler.OnUnitKilled += (c, t) => events.Add ("killed " + t.name);
		handler.OnSkillPerformed += (c, t, s) => events.Add ("performed " + t.name);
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
		return new SkillInfo { Name = "skill", Cooldown = 1, mainAction = new Action { Relation = relation, Power = power, Target = target } };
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
		Assert.Equal (new[] { orc }, all.FindAffectedTargets (knight, null, true));
		Assert.Equal (new[] { knight, priest }, all.FindAffectedTargets (priest, priest, true));
		Assert.Empty (all.WithTarget (knight, knight.ActiveSkill.mainAction, knight.ActiveSkill.mainAction.Target));

		orc.Alive = false;
		Assert.Equal (new[] { troll }, all.FindPossibleTargets (knight, true));
		Assert.Same (troll, all.FindSelectedTarget (knight, true));
	}

	[Fact]
	public void TheCasterFoundCanMoveAndPrefersTheSelectedOne ()
	{
		BattleSlots all = controller.AllSlots;
		Assert.Same (knight, all.FindCaster (Relation.Player, true));
		controller.SelectedSlot = priest;
		Assert.Same (priest, all.FindCaster (Relation.Player, false));
		priest.Alive = false;
		Assert.Null (all.FindCaster (Relation.Player, false));
		Assert.Same (knight, all.FindCaster (Relation.Player, true));
		Assert.Same (orc, all.FindCaster (Relation.Enemies, true));

		knight.performSkill (knight.ActiveSkill, all.FindAffectedTargets (knight, orc, true), orc);
		StandIn.Run (0.3f);
		Assert.Equal (1, knight.Cooldown);
		Assert.False (knight.canMove ());
		Assert.Null (all.FindCaster (Relation.Player, true));
	}

	[Fact]
	public void HPStaysWithinZeroAndItsBaseAndTheLastHPKills ()
	{
		BattleSlots all = controller.AllSlots;
		orc.performSkill (orc.ActiveSkill, all.FindAffectedTargets (orc, knight, true), knight);
		priest.performSkill (priest.ActiveSkill, all.FindAffectedTargets (priest, priest, true), priest);
		Assert.Equal (new[] { "action knight -5 0", "action knight 5 0", "action priest 0 0" }, events.FindAll (e => e.StartsWith ("action")));
		Assert.Equal (30, knight.statsActual.HP);

		events.Clear ();
		knight.performSkill (knight.ActiveSkill, all.FindAffectedTargets (knight, orc, true), orc);
		knight.setActualCooldown (0);
		knight.performSkill (knight.ActiveSkill, all.FindAffectedTargets (knight, orc, true), orc);
		Assert.Equal (new[] { "action orc -15 0", "action orc -5 Killed", "killed orc" }, events.FindAll (e => !e.StartsWith ("started") && !e.StartsWith ("main")));
		Assert.False (orc.Alive);
		Assert.Equal (0, orc.statsActual.HP);
		Assert.Equal (1, knight.kills);
		Assert.Empty (all.FindPossibleTargets (knight, true).FindAll (s => s == orc));
	}
}
