using Saga.Common;

namespace Saga.Database.Entities
{
	// One thing a skill does: it changes the HP of the side its Relation names (seen from the caster:
	// Self for its own side, Enemy for the other, Both for all) by its Power, on the chosen target or as Target says.
	public class Action : DbEntity
	{
		[Db ("type")]
		public SkillTypes Type { get; set; }
		[Db ("relation")]
		public Relation Relation { get; set; }
		[Db ("target")]
		public SlotFlags Target { get; set; }
		[Db ("power")]
		public float Power { get; set; }
		// a passive action (a perk's, an item's) works every turn as an effect on its unit
		public bool IsPassive { get; set; }
		// what it does besides its change (a Root keeps its target in place)
		[Db ("effect")]
		public SkillEffects Effect { get; set; }
		[Db ("stats")]
		public SkillStats Stats { get; set; }
		public string trail;
		public string smallIcon;
		public object _userData;

		string titleId;
		string descriptionId;
		string bigIcon;

		/// <summary>
		/// Null when this action is not a PersistentAction.
		/// </summary>
		public PersistentAction AsPersistentAction { get { return this as PersistentAction; } }

		/// <summary>
		/// Builds the JSON anew on every read.
		/// </summary>
		public string ToJSON { get { return writeJSON ().ToString (); } }

		// Takes the texts and icon that the action shows from the skill it is performed for.
		public void importActionDerivedData (SkillInfo skill)
		{
			titleId = skill.Name;
			descriptionId = skill.Description;
			bigIcon = skill.Icon;
		}

		public string getTitleId ()
		{
			return titleId;
		}

		public string getDescriptionId ()
		{
			return descriptionId;
		}

		public string getBigIcon ()
		{
			return bigIcon;
		}

		public string getSmallIcon ()
		{
			return smallIcon;
		}
	}
}
