namespace Saga.Database.Entities
{
	// A count of one item, by its id.
	public class ItemRef
	{
		public string itemId;
		/// <summary>
		/// A plain int: zero and negative counts can be stored.
		/// </summary>
		public int count;
	}
}
