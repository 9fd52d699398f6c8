// Stands in for the game's ads manager (Chartboost): it shows nothing.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	static AdsManager instance;

	public static AdsManager Instance {
		get {
			if (!instance) {
				GameObject go = new GameObject ("AdsManager");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<AdsManager> ();
			}
			return instance;
		}
	}
}
