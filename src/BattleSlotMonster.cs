/*
 * Battle slot for a monster; its fraction is always Monsters.
 */
using Saga.Common;

// A monster's slot.
public class BattleSlotMonster : BattleSlotBase
{
	public BattleSlotMonsterHelper helper;

	public override Fractions Fraction { get { return Fractions.Monsters; } }
}
