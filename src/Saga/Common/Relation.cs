namespace Saga.Common
{
	// A side of the battle, seen from the player (or, for an action, from its caster).
	public enum Relation
	{
		Self = 0,
		Player = Self,
		Hero = Self,
		Allies = Self,
		Enemy = 1,
		Ennemy = Enemy,
		Enemies = Enemy,
		Both = 2
	}
}
