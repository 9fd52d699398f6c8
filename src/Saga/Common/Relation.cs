namespace Saga.Common
{
	// Which side a unit or an effect stands on, seen from the player; each side has several names.
	public enum Relation
	{
		Self,
		/// <summary>
		/// Aliases share one value; ToString may print any of their names.
		/// </summary>
		Player = Self,
		Hero = Self,
		Allies = Self,
		Enemy,
		Ennemy = Enemy,
		Enemies = Enemy,
		Both,
	}
}
