namespace Saga.Database.Entities
{
	// So many of an item, by its id.
	public class ItemRef
	{
		public string itemId;
		public int count;
	}
}
