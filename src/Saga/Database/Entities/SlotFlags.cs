namespace Saga.Database.Entities
{
	// Whom an action hits besides its chosen target: none (0), all of the side, or a random one.
	[System.Flags]
	public enum SlotFlags
	{
		AreaOfEffect = 1,
		Random = 2
	}
}
