using UnityEngine;

// A visual that stays with a unit and follows whether an effect of its kind is on the unit: it turns active while one
// is, inactive when none is left.
public class BattleContinuousEffect : MonoBehaviour
{
	protected BattleSlotBase owner;
	protected Saga.Database.StaticTables.Effect effect;
	bool active;

	public virtual void init (BattleSlotBase owner, Saga.Database.StaticTables.Effect effect)
	{
		this.owner = owner;
		this.effect = effect;
	}

	void Update ()
	{
		if (owner && owner.effects.Exists (e => e.action.Effect == effect.effect) != active) {
			OnEffectActiveChanged (!active);
		}
	}

	public virtual void OnEffectActiveChanged (bool active)
	{
		this.active = active;
	}
}
