using System.Collections.Generic;
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;

// A place of the battle and the unit on it (none: the slot is empty).
public abstract class BattleSlotBase : MonoBehaviour
{
	public Slots slot;
	public Relation relation;
	public Transform center;
	public int kills;
	public bool inputEnabled = true;
	public EffectList effects = new EffectList ();

	// The order the unit is drawn and tapped in: a unit on a front place over one on a back place.
	public int sortingOrder;
	public int inputPriority;

	public BattleStats statsBase;
	public BattleStats statsRel;
	public BattleStats statsEffectsRel;
	public BattleStats statsActual;

	int cooldown;
	int chargeCooldown;
	bool charged;
	SkillInfo performedSkill;
	BattleSlotBase performedTarget;
	float pingDuration, pingMagnitude, pingLeft;

	public Unit Entity { get; private set; }

	public string Title { get { return name; } }

	// The unit was moved to another place this turn.
	public bool Moved { get; private set; }

	public Slots Slot { get { return slot; } set { slot = value; } }

	public Relation Relation { get { return relation; } }

	public abstract Fractions Fraction { get; }

	public bool Alive { get; set; }

	public int Cooldown { get { return cooldown; } }

	public List<SkillInfo> Skills { get { return Entity.Skills; } }

	public SkillInfo ActiveSkill { get { return Skills [0]; } }

	// A unit's second skill is its super skill, which its charge unlocks.
	public SkillInfo SuperSkill { get { return Skills.Count > 1 ? Skills [1] : null; } }

	public bool IsCharged { get { return charged; } }

	public bool CanApplyCharge { get { return canMove (); } }

	public ActionDescriptor Action { get; set; }

	public BattleSlotStates State { get; private set; }

	public bool IsAOETarget { get; private set; }

	public BattleSlotUnit AsUnit { get { return this as BattleSlotUnit; } }

	public BattleSlotMonster AsMonster { get { return this as BattleSlotMonster; } }

	public float ActiveHealth { get { return statsActual.HP; } }

	public float TotalHealth { get { return statsBase.HP; } }

	// Takes on a unit: its base stats from its attributes, nothing changed yet, alive.
	public void Initialize (Unit entity, BalanceAsset balance)
	{
		Entity = entity;
		statsBase = new BattleStats ();
		statsBase.HP = entity.Vitality * balance.hpPerVitality;
		statsBase.ActualSTR = entity.Strength;
		statsBase.ActualDEX = entity.Dexterity;
		statsBase.ActualVIT = entity.Vitality;
		statsBase.ActualINT = entity.Intelligence;
		statsRel = BattleStats.zero;
		statsEffectsRel = BattleStats.zero;
		Alive = true;
		updateStats ();
		resetChargedState (true);
	}

	public void setActualCooldown (int cooldown)
	{
		this.cooldown = cooldown;
	}

	// Shows the unit alive again.
	public void setAlive ()
	{
		Alive = true;
		setState (BattleSlotStates.Inactive, null);
	}

	// The unit's perks act on it as effects for the whole battle.
	public void inintializePerksAndEquippment (BattleSlots slots)
	{
		foreach (SkillInfo perk in Entity.Perks) {
			effects.Add (new Effect { slot = this, caster = this, action = perk.mainAction, effectType = ActionType.ApplyToCaster, turns = int.MaxValue });
		}
	}

	// The player's persistent actions (bought or won outside the battle) act on the unit as effects for the whole battle.
	public void applyGlobalEffects (BattleSlots slots, PersistentActionList persistentActions)
	{
		foreach (PersistentAction action in persistentActions) {
			effects.Add (new Effect { slot = this, action = action, effectType = ActionType.PersistentAction, start = action.AppliedOn, turns = int.MaxValue });
		}
	}

	public bool canMove ()
	{
		return Alive && Entity != null && cooldown <= 0;
	}

	public void setState (BattleSlotStates state, ActionDescriptor action)
	{
		State = state;
		Action = action;
	}

	public void setAsAOETarget (bool value)
	{
		IsAOETarget = value;
	}

	public void setMoved (bool value)
	{
		Moved = value;
	}

	// A turn passes: the super skill's charge counts down and is charged when none is left.
	public void decreaseChargeCooldown ()
	{
		if (SuperSkill != null && --chargeCooldown <= 0) {
			charge ();
		}
	}

	public void charge ()
	{
		chargeCooldown = 0;
		if (!charged) {
			charged = true;
			BattleHandler.Instance.callSkillCharged (this, SuperSkill);
		}
	}

	// The charge is spent: used, the super skill charges again over its cooldown; unused, it is charged again
	// at the next count.
	public void resetChargedState (bool skillUsed)
	{
		charged = false;
		if (skillUsed) {
			chargeCooldown = SuperSkill != null ? SuperSkill.Cooldown : 0;
		}
	}

	// Drops the stat changes that effects made.
	public void resetLocalEffects ()
	{
		statsEffectsRel = BattleStats.zero;
		updateStats ();
	}

	// Drops the effects that have run their turns.
	public void updateEffects ()
	{
		effects.RemoveAll (e => e.turns <= 0);
	}

	public void updateVisualStates ()
	{
		if (!Alive) {
			setState (BattleSlotStates.Dead, null);
		}
	}

	int placeOrder {
		get { return (Slot & (Slots.FrontLeftMonster | Slots.FrontCenterMonster | Slots.FrontSideMonster)) != 0 ? 1 : 0; }
	}

	public void updateSortingOrders ()
	{
		sortingOrder = placeOrder;
	}

	public void updateInputPriority ()
	{
		inputPriority = placeOrder;
	}

	void updateStats ()
	{
		statsActual = statsBase + statsRel + statsEffectsRel;
	}

	public void updateStats (SkillStats stat)
	{
		updateStats ();
	}

	// Whether the player's taps and drags reach the unit.
	public void setInput (bool enable)
	{
		inputEnabled = enable;
	}

	// Draws the eye to the unit: it swells to magnitude times its size and back, over duration seconds of real time.
	public void ping (float duration, float magnitude)
	{
		pingDuration = duration;
		pingMagnitude = magnitude;
		pingLeft = duration;
	}

	void Update ()
	{
		if (pingLeft > 0) {
			pingLeft = Mathf.Max (pingLeft - Time.unscaledDeltaTime, 0);
			transform.localScale = Vector3.one * (1 + (pingMagnitude - 1) * Mathf.Sin (Mathf.PI * pingLeft / pingDuration));
		}
	}

	// The unit uses a skill on the targets it hits (selected: the chosen one); once its action has played, the skill
	// goes on cooldown and OnSkillPerformed is raised.
	public void performSkill (SkillInfo skill, BattleSlots targets, BattleSlotBase selected)
	{
		performedSkill = skill;
		performedTarget = selected;
		Action action = skill.mainAction;
		action.importActionDerivedData (skill);
		BattleHandler.Instance.callSkillPerformStarted (this, selected, skill);
		BattleHandler.Instance.callMainActionStarted (this, selected, skill, action);
		if (selected) {
			BattleController.Instance.SpawnTrail (selected, action.trail, center.position);
		}
		ApplyActionInfo info = new ApplyActionInfo ();
		info.action = action;
		info.caster = this;
		info.targets = targets;
		info.skill = skill;
		Invoke ("skillPerformed", applyActionForTargets (info));
	}

	void skillPerformed ()
	{
		cooldown = performedSkill.Cooldown;
		BattleHandler.Instance.callSkillPerformed (this, performedTarget, performedSkill);
	}

	// Applies the action to each target and returns the time it takes to play.
	public static float applyActionForTargets (ApplyActionInfo info)
	{
		foreach (BattleSlotBase target in info.targets) {
			target.applyAction (info.caster, info.action);
		}
		return info.targets.Count > 0 ? BattleController.Instance.timeForAction : 0;
	}

	// A friendly action heals by its power, a hostile one hurts by its power plus the caster's strength;
	// HP stays within 0 and the base HP, and a unit that reaches 0 dies, once OnUnitKilled has told whom it was.
	void applyAction (BattleSlotBase caster, Action action)
	{
		float change = action.Relation == Relation.Self ? action.Power : -(action.Power + (caster ? caster.statsActual.ActualSTR : 0));
		float power = Mathf.Clamp (statsActual.HP + change, 0, statsBase.HP) - statsActual.HP;
		statsRel.HP += power;
		updateStats ();
		SkillPerformFlag flag = 0;
		if (statsActual.HP <= 0 && Alive) {
			flag |= SkillPerformFlag.Killed;
			if (caster) {
				caster.kills++;
			}
		}
		BattleHandler.Instance.callActionPerformed (caster, this, action, flag, power);
		if (flag != 0) {
			BattleHandler.Instance.callUnitKilled (caster, this);
			Alive = false;
		}
	}
}
