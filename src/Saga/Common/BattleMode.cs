/*
 * The two kinds of battle: a quest battle or a multiplayer one.
 */
namespace Saga.Common
{
	public enum BattleMode
	{
		Quest,
		Multiplayer
	}
}
