namespace Saga.Common
{
	// A unit's equipment slot and the id of the item in it (none: empty).
	public class EquippmentInfo
	{
		public string ItemID;
		/// <summary>
		/// Slot defaults to HEAD, the first member, when never set.
		/// </summary>
		public EquippmentSlot Slot;
		public EquippmentType equippmentType;
	}
}
