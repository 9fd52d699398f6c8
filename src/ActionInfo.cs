using Saga;
using Saga.Database.Entities;

// One action a caster's skill did to a target, as the battle log keeps it.
public class ActionInfo
{
	public BattleSlotBase caster;
	public BattleSlotBase target;
	public Action action;
	public float power;
	public SkillPerformFlag flag;
	public ActionCondition actionCondition;
}
