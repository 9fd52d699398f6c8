using System.Collections.Generic;

namespace Saga.Database.Entities
{
	// A hero or monster as the game's data holds it; a battle slot takes it on.
	public class Unit
	{
		public string UnitID;
		public string CharacterID;
		public float Strength;
		public float Intelligence;
		public float Dexterity;
		public float Vitality;
		public List<SkillInfo> Skills = new List<SkillInfo> ();
	}
}
