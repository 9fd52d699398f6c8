using Saga.Database.Entities;

namespace Saga.Database.StaticTables
{
	// A visual effect of the game's tables: what a unit shows while an effect of its kind is on it.
	public class Effect
	{
		public SkillEffects effect;
	}
}
