using System;
using System.Collections.Generic;
using Saga.Common;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;

// A list of battle slots and the battle's queries on it.
public class BattleSlots : List<BattleSlotBase>
{
	// The slot FindSelectedTarget takes when it may (Zero: none).
	public static Slots FindSelectedTargetWillSelectSpecificSlot;

	BattleSlots Where (Predicate<BattleSlotBase> match)
	{
		BattleSlots found = new BattleSlots ();
		found.AddRange (FindAll (match));
		return found;
	}

	public BattleSlots AllNotEmpty ()
	{
		return Where (s => s.Entity != null);
	}

	public BattleSlots Alive ()
	{
		return Where (s => s.Alive);
	}

	public BattleSlots WithRelation (Relation relation)
	{
		return Where (s => s.Relation == relation);
	}

	public BattleSlots WithFraction (Fractions fraction)
	{
		return Where (s => s.Fraction == fraction);
	}

	public BattleSlots WithSlot (Slots slots)
	{
		return Where (s => (s.Slot & slots) != 0);
	}

	// The units no Root effect holds in place.
	public BattleSlots NotRooted ()
	{
		return Where (s => !s.effects.Exists (e => e.action.Effect == SkillEffects.Root));
	}

	public BattleSlotBase AtSlot (Slots slot)
	{
		return Find (s => s.Slot == slot);
	}

	public BattleSlotBase WithCharacterId (string characterId)
	{
		return Find (s => s.Entity != null && s.Entity.CharacterID == characterId);
	}

	// The units on the side an action works on, seen from its caster (no caster: the player).
	BattleSlots SideOf (BattleSlotBase caster, Action action)
	{
		BattleSlots units = AllNotEmpty ();
		if (action.Relation == Relation.Both) {
			return units;
		}
		Relation own = caster ? caster.Relation : Relation.Player;
		return units.WithRelation (action.Relation == Relation.Self ? own : (own == Relation.Player ? Relation.Enemy : Relation.Player));
	}

	// The alive units an action hits besides its chosen target, as its target flags say: all of its side for an
	// area of effect, else none.
	public BattleSlots WithTarget (BattleSlotBase caster, Action action, SlotFlags target)
	{
		return (target & SlotFlags.AreaOfEffect) != 0 ? SideOf (caster, action).Alive () : new BattleSlots ();
	}

	// The alive units an action hits when the target is chosen: those of an area of effect, else the target alone
	// if the action may reach it.
	BattleSlots Affected (BattleSlotBase caster, Action action, BattleSlotBase target)
	{
		if ((action.Target & SlotFlags.AreaOfEffect) != 0) {
			return WithTarget (caster, action, action.Target);
		}
		return SideOf (caster, action).Alive ().Where (s => s == target);
	}

	// The selected slot if it is of the relation and can move, else (anyIfNone) the first that can.
	public BattleSlotBase FindCaster (Relation relation, bool anyIfNone)
	{
		BattleSlots movable = AllNotEmpty ().WithRelation (relation).Where (s => s.canMove ());
		BattleSlotBase selected = BattleController.Instance ? BattleController.Instance.SelectedSlot : null;
		if (selected && movable.Contains (selected)) {
			return selected;
		}
		return anyIfNone && movable.Count > 0 ? movable [0] : null;
	}

	public BattleSlots FindPossibleTargets (BattleSlotBase caster, bool anyIfNone)
	{
		return SideOf (caster, caster.ActiveSkill.mainAction).Alive ();
	}

	// The possible target at the slot the tutorial names, else (anyIfNone) the first possible target.
	public BattleSlotBase FindSelectedTarget (BattleSlotBase caster, bool anyIfNone)
	{
		BattleSlots targets = FindPossibleTargets (caster, anyIfNone);
		BattleSlotBase target = FindSelectedTargetWillSelectSpecificSlot != Slots.Zero ? targets.AtSlot (FindSelectedTargetWillSelectSpecificSlot) : null;
		if (target) {
			return target;
		}
		return anyIfNone && targets.Count > 0 ? targets [0] : null;
	}

	public BattleSlots FindAffectedTargets (BattleSlotBase caster, BattleSlotBase target, bool anyIfNone)
	{
		if (!target && anyIfNone) {
			target = FindSelectedTarget (caster, anyIfNone);
		}
		return Affected (caster, (caster.IsCharged && caster.CanApplyCharge ? caster.SuperSkill : caster.ActiveSkill).mainAction, target);
	}

	// An item's skill: the units its main action may target, and for each of its actions the units it may reach.
	public BattleSlots FindPossibleTargetsForAnItem (SkillInfo skill, out Dictionary<Action, BattleSlots> actions)
	{
		actions = new Dictionary<Action, BattleSlots> ();
		actions [skill.mainAction] = SideOf (null, skill.mainAction).Alive ();
		foreach (Action action in skill.actions) {
			actions [action] = SideOf (null, action).Alive ();
		}
		return actions [skill.mainAction];
	}

	// An item's skill used on a target: the units each of its actions hits; the main action's ones are returned.
	public BattleSlots FindAffectedTargetsForAnItem (SkillInfo skill, BattleSlotBase target, out Dictionary<Action, BattleSlots> actions)
	{
		actions = new Dictionary<Action, BattleSlots> ();
		actions [skill.mainAction] = Affected (null, skill.mainAction, target);
		foreach (Action action in skill.actions) {
			actions [action] = Affected (null, action, target);
		}
		return actions [skill.mainAction];
	}

	public override string ToString ()
	{
		return string.Join (", ", ConvertAll (s => s.name));
	}
}
