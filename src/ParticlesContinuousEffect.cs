/*
 * Battle continuous effect that copies its active state into the animator's "enabled" bool after
 * the base class has handled the change; init only defers to the base.
 */
using UnityEngine;

public class ParticlesContinuousEffect : BattleContinuousEffect
{
	public Animator animator;
	
	public override void init (BattleSlotBase owner, Saga.Database.StaticTables.Effect effect)
	{
		base.init (owner, effect);
	}

	public override void OnEffectActiveChanged (bool active)
	{
		base.OnEffectActiveChanged (active);
		if (active) {
			animator.SetBool ("enabled", true);
		} else {
			animator.SetBool ("enabled", false);
		}
	}
}
