using System.Collections.Generic;

public class InventoryItemInfoList : List<InventoryItemInfo>
{
}
