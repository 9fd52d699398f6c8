/*
 * The stats a skill can set; BattleStats.setStatValue writes HP, the only one.
 */
namespace Saga.Common
{
	public enum SkillStats
	{
		HP
	}
}
