/*
 * Finds a prefab in its assigned array by exact name, returning the first match or null.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour
{
	public GameObject[] prefabs;

	public GameObject findPrefabByName (string name)
	{
		foreach (GameObject prefab in prefabs) {
			if (prefab.name == name) {
				return prefab;
			}
		}
		return null;
	}
}
