/*
 * Inventory items turned into item refs, one per item, keeping its id and count.
 */
using System.Collections.Generic;
using Saga.Database.Entities;

public class InventoryItemInfoList : List<InventoryItemInfo>
{
	public ItemRefList ToItemRefList ()
	{
		ItemRefList list = new ItemRefList ();
		list.AddRange (ConvertAll (item => item.ToItemRef ()));
		return list;
	}
}
