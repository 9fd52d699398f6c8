/*
 * The six places on a unit that equipment goes into, as EquippmentInfo.Slot.
 */
namespace Saga.Common
{
	public enum EquippmentSlot
	{
		HEAD,
		BODY,
		HAND,
		FOOT,
		LEFTACCESSORY,
		RIGHTACCESSORY
	}
}
