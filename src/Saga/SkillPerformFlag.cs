namespace Saga
{
	// How an action went on its target (a battle log reads it).
	[System.Flags]
	public enum SkillPerformFlag
	{
		Killed = 1,
		Critical = 2,
		Blocked = 4,
		Evaded = 8,
		NotProcced = 16,
		Resisted = 32,
		Conditional = 64
	}
}
