using Action = Saga.Database.Entities.Action;
using Saga.Database.Entities;

// What BattleSlotBase.applyActionForTargets applies: an action of a skill, by a caster (none for an item), to targets.
public class ApplyActionInfo
{
	public Action action;
	public BattleSlotBase caster;
	public BattleSlots targets;
	public bool isMainAction;
	public bool applyConditions;
	public int casterLevel;
	public BattleSlots characters;
	public BattleSlots previous;
	public SkillInfo skill;
	public EffectList effects;
}
