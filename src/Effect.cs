using Saga.Database.Entities;

// An action that stays on a slot for a while: each turn it works on the slot again, for its turns.
public class Effect
{
	public BattleSlotBase slot;
	public Action action;
	public BattleSlotBase caster;
	public ActionType effectType;
	public int turns;
	public System.DateTime start;
}
