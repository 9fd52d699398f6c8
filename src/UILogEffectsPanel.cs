using UnityEngine;

// The battle log's detail of a batch of effects: a line per caster and target with its actions; the caster is
// shown on its first target's line.
public class UILogEffectsPanel : MonoBehaviour
{
	public UISpawner spawnerItems;

	public void init (UISkillLogPanel.BattleCasterTargetActionsList actions)
	{
		spawnerItems.clear ();
		foreach (var caster in actions) {
			bool showCaster = true;
			foreach (var target in caster.Value) {
				UICasterTargetEffectItem item = spawnerItems.spawn<UICasterTargetEffectItem> (true);
				item.init (caster.Key, target.Key, target.Value, showCaster);
				showCaster = false;
			}
		}
	}
}
