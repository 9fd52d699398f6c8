using Saga.Database.Entities;

// An item the player has; a consumable one is used in battle through its skill.
public class InventoryItemInfo
{
	public string itemID;
	public string name;
	public string description;
	public string icon;
	public SkillInfo skillInfo;

	public string Title { get { return name; } }
}
