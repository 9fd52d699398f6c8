/*
 * The persistent actions a unit keeps after its last battle.
 */
using System.Collections.Generic;

namespace Saga.Database.Entities
{
	public class PersistentActionList : List<PersistentAction>
	{
	}
}
