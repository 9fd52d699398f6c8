using System.Collections.Generic;
using Saga.Common;

public class EffectList : List<Effect>
{
	public static bool debug;

	// The friendly effects before the hostile ones.
	public EffectList positiveFirst ()
	{
		EffectList list = new EffectList ();
		list.AddRange (FindAll (e => e.action.Relation == Relation.Self));
		list.AddRange (FindAll (e => e.action.Relation != Relation.Self));
		return list;
	}

	// A turn of an effect on its slot: its action works on the slot (apply) and it has a turn less (applyCooldown).
	public void updateSingleEffect (Effect effect, BattleSlotBase slot, BattleSlots characters, bool applyCooldown, bool apply)
	{
		if (apply) {
			BattleSlotBase.applyActionForTargets (new ApplyActionInfo { action = effect.action, caster = effect.caster, targets = new BattleSlots { slot }, characters = characters });
		}
		if (applyCooldown) {
			effect.turns--;
		}
	}
}
