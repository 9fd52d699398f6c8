using Saga.Common;
using Saga.Database.Entities;

// An item the player has; a consumable one is used in battle through its skill.
public class InventoryItemInfo
{
	public string Id;
	public string itemID;
	public string name;
	public string description;
	public string icon;
	public SkillInfo skillInfo;
	public int itemCount;
	public int level;
	public Rarity rarity;
	public RewardItemType itemType;
	public object _userData;

	public string Title { get { return name; } }

	public ItemRef ToItemRef ()
	{
		return new ItemRef { itemId = itemID, count = itemCount };
	}
}
