/*
 * Loads the balance ScriptableObject from Resources once and hands out the same instance
 * afterwards.
 */
using UnityEngine;

// The game's balance figures (Resources/BalanceAsset).
public class BalanceAsset : ScriptableObject
{
	static BalanceAsset instance;

	public float hpPerVitality;

	public static BalanceAsset Instance {
		get {
			if (instance == null) {
				instance = Resources.Load<BalanceAsset> ("BalanceAsset");
			}
			return instance;
		}
	}
}
