namespace Saga.Database.Entities
{
	// An action that stays on its target after the battle, shown with the icon and texts of what applied it.
	public class PersistentAction : Action
	{
		public string PersistentIcon { get; set; }
		public string PersistentTitleId { get; set; }
		public string PersistentDescriptionId { get; set; }
	}
}
