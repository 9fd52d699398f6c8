using System.Collections.Generic;
using Saga.Common;

namespace Saga.Database.Entities
{
	// What a battle changed in a unit's stats and the unit keeps afterwards (its lost HP).
	public class PersistentStatList : Dictionary<SkillStats, float>
	{
		public void setStatValue (SkillStats stat, float value)
		{
			this [stat] = value;
		}

		public void removeStat (SkillStats stat)
		{
			Remove (stat);
		}
	}
}
