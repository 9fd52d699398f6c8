using System.Collections.Generic;

namespace Saga.Database.Entities
{
	public class ItemRefList : List<ItemRef>
	{
	}
}
