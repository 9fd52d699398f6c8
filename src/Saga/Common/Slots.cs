namespace Saga.Common
{
	// The places of a battle: the heroes' and the monsters' ones.
	[System.Flags]
	public enum Slots
	{
		Zero = 0,
		Slot_1 = 1,
		Two = 2,
		FrontLeftMonster = 4,
		BackCenterMonster = 8,
		FrontCenterMonster = 16,
		BackSideMonster = 32,
		FrontSideMonster = 64,
		All = 127
	}
}
