using System.Collections.Generic;

namespace Saga.Database.Entities
{
	// A unit's or an item's skill: its main action on the chosen target, further actions (an item's), and the
	// turns its unit waits after using it.
	public class SkillInfo
	{
		public string Name;
		public string Description;
		public string Icon;
		public Action mainAction;
		public List<Action> actions = new List<Action> ();
		public int Cooldown;
		public object _userData;
	}
}
