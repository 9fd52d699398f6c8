/*
 * Item rarities; an unset value reads as Unknown, the enum's zero.
 */
namespace Saga.Common
{
	public enum Rarity
	{
		Unknown,
		Common
	}
}
