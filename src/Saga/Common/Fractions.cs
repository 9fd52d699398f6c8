/*
 * Battle sides: Player, Heroes and Allies share 0, and Monsters and Enemies share 1.
 */
namespace Saga.Common
{
	public enum Fractions
	{
		Player = 0,
		Heroes = Player,
		Allies = Player,
		Monsters = 1,
		Enemies = Monsters
	}
}
