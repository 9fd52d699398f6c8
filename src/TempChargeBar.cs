using UnityEngine;

// The monsters' shared charge bar: each count it runs down by the number of living monsters; when it runs out it
// fills again and the next monster not yet charged gets charged.
public class TempChargeBar : MonoBehaviour
{
	public static TempChargeBar instance;

	public int chargeCount = 10;
	int actualChargeCount;

	void Awake ()
	{
		instance = this;
		actualChargeCount = chargeCount;
	}

	public bool decreaseChargeCooldown (int count)
	{
		actualChargeCount -= count;
		if (actualChargeCount > 0) {
			return false;
		}
		actualChargeCount = chargeCount;
		return true;
	}

	public void chargeNextMonster (BattleSlots monsters)
	{
		BattleSlotBase next = monsters.Find (m => !m.IsCharged && m.SuperSkill != null);
		if (next) {
			next.charge ();
		}
	}

	// The bar fills again and the monsters' charges are spent.
	public void resetActualChargeCount (BattleSlots monsters)
	{
		actualChargeCount = chargeCount;
		foreach (BattleSlotBase monster in monsters) {
			monster.resetChargedState (true);
		}
	}
}
