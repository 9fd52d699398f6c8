/*
 * The kinds an item may be, as InventoryItemInfo's itemType records it.
 */
namespace Saga.Common
{
	public enum RewardItemType
	{
		Gear,
		GearInventoryItem,
		Equipment,
		Card,
		Consumable
	}
}
