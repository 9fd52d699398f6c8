/*
 * A server answer carrying a gem count for a revive.
 */
namespace AE
{
	public class BattleReviveOutput
	{
		public int gems;
	}
}
