using Saga.Common;
using Saga.Database.Entities;

// A hero's slot.
public class BattleSlotUnit : BattleSlotBase
{
	public BattleSlotUnitHelper helper;
	public Slots slotsCanDragTo = Slots.All;

	public Unit Unit { get { return Entity; } }

	public override Fractions Fraction { get { return Fractions.Heroes; } }

	// The slots the player may drag the hero to.
	public void enableSlotMovement (Slots slotCanDragTo)
	{
		slotsCanDragTo = slotCanDragTo;
	}
}
