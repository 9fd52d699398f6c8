using Saga.Common;
using Saga.Database.Entities;

// A hero's slot.
public class BattleSlotUnit : BattleSlotBase
{
	public Unit Unit { get { return Entity; } }

	public override Fractions Fraction { get { return Fractions.Heroes; } }
}
