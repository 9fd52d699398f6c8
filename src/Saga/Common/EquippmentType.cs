namespace Saga.Common
{
	// What an equipment slot takes; an empty slot shows the icon named after it.
	public enum EquippmentType
	{
		HELMET,
		ARMOR,
		WEAPON,
		BOOTS,
		ACCESSORY
	}
}
