namespace Saga.Database.Entities
{
	// What makes a conditional action go off (the battle log names it).
	public class ActionCondition
	{
		/// <summary>
		/// A plain field with no default: null until something assigns it.
		/// </summary>
		public string trigger;
	}
}
