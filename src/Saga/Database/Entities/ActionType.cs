/*
 * Ways an action is applied; Effect keeps one as its effectType.
 */
namespace Saga.Database.Entities
{
	public enum ActionType
	{
		ActivateInstantly,
		PersistentAction,
		ApplyToCaster
	}
}
