namespace Saga.Database.Entities
{
	// What an action does besides changing its stat (Change: only that).
	public enum SkillEffects
	{
		Change,
		Freeze,
		Stun,
		BackTransition,
		FrontTransition,
		SideTransition,
		TargetSideTransition,
		Resurrect,
		Root,
		Summon,
		Remove,
		Reflection
	}
}
