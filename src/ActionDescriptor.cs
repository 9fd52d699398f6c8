using Saga.Database.Entities;

// The skill a slot would receive if it were chosen as the target, and from whom (no caster for an item).
public class ActionDescriptor
{
	public SkillInfo skill;
	public BattleSlotBase caster;
	public BattleSlotBase target;

	public ActionDescriptor (SkillInfo skill, BattleSlotBase caster, BattleSlotBase target)
	{
		this.skill = skill;
		this.caster = caster;
		this.target = target;
	}
}
