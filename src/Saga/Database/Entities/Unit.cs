using System.Collections.Generic;
using Saga.Common;

namespace Saga.Database.Entities
{
	// A hero or monster as the game's data holds it; a battle slot takes it on.
	public class Unit
	{
		public string UnitID;
		public string CharacterID;
		public string Name;
		public string Description;
		public string Skin;
		public int Level;
		public int Tier;
		public string Race;
		public string Class;
		public float Strength;
		public float Intelligence;
		public float Dexterity;
		public float Vitality;
		public List<SkillInfo> Skills = new List<SkillInfo> ();
		public List<SkillInfo> Perks = new List<SkillInfo> ();
		public List<EquippmentInfo> EquippedItems = new List<EquippmentInfo> ();
		// its state as the last battle left it
		public bool IsAlive { get; set; } = true;
		public Slots Slot { get; set; }
		public PersistentStatList Stats { get; set; } = new PersistentStatList ();
		public PersistentActionList Actions { get; set; } = new PersistentActionList ();
	}
}
