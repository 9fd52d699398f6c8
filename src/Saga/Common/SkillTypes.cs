/*
 * Kinds of skill, from instant use to persistent effects and perks.
 */
namespace Saga.Common
{
	public enum SkillTypes
	{
		InstantUse,
		Persistent,
		PersistentAction,
		Transformation,
		HiddenEffect,
		RageEffect,
		Perk
	}
}
