using UnityEngine;
using UnityEngine.UI;

// A monster's place in the battle UI: its baloon, and its boss, champion and charged icons, cooldown, health bar
// and effects, which the tutorial's info baloons point at.
public class BattleSlotMonsterHelper : BattleSlotUnitHelper
{
	public GameObject groupIsBoss;
	public GameObject groupIsMiniBoss;
	public GameObject groupIconIsCharged;
	public Text textCooldown;
	public SliderWithMask sliderHealth;
	public MonoBehaviour effectsHelper;
}
