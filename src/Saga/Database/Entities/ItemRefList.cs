using System.Collections.Generic;

namespace Saga.Database.Entities
{
	public class ItemRefList : List<ItemRef>
	{
		// Counts more of an item: onto its entry, else as a new one.
		public void AddItem (string itemId, int count)
		{
			ItemRef item = Find (x => x.itemId == itemId);
			if (item != null) {
				item.count += count;
			} else {
				Add (new ItemRef { itemId = itemId, count = count });
			}
		}
	}
}
