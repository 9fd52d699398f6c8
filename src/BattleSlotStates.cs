// How a battle slot shows during a selection.
public enum BattleSlotStates
{
	Inactive,
	Target,
	DeadTarget,
	Vulnerable,
	Dead,
	Taunted
}
