/*
 * Spawns children from a list of named prefabs and clears them again. Prefabs may themselves be
 * children of this object, and clear hides those instead of destroying them so they stay available
 * to findPrefab and spawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMultipleSpawner : MonoBehaviour
{

	public GameObject[] prefabs;
	
	public void clear ()
	{
		List<Transform> childrenToDelete = new List<Transform> ();
		foreach (Transform child in transform) {
			childrenToDelete.Add (child);
		}
		foreach (Transform child in childrenToDelete) {
			bool foundPrefab = false;
			foreach (GameObject prefab in prefabs) {
				if (child.gameObject == prefab) {
					prefab.SetActive (false);
					foundPrefab = true;
					break;
				}
			}
			if (!foundPrefab) {
				Destroy (child.gameObject);
			}
		}
	}
	
	public GameObject findPrefab (string prefabName)
	{
		foreach (GameObject prefab in prefabs) {
			if (prefab.name == prefabName) {
				return prefab;
			}
		}
		return null;
	}
	
	public GameObject spawn (string prefabName, bool attach)
	{
		GameObject prefab = findPrefab (prefabName);
		if (prefab) {
			GameObject obj = Instantiate (prefab) as GameObject;
			if (obj) {
				if (attach) {
					obj.transform.SetParent (transform);
					obj.transform.localScale = Vector3.one;
					// SetParent keeps world position by default, which can alter local scale and
					// depth; resetting scale to one and local z to 0 undoes that while keeping
					// local x and y.
					obj.transform.localPosition = new Vector3 (obj.transform.localPosition.x, obj.transform.localPosition.y, 0f);
				}
				// Activation is forced because a prefab that clear has hidden is inactive, and its
				// copies would start inactive too.
				obj.SetActive (true);
			}
			
			return obj;
		}
		return null;
	}
	
	public T spawn<T> (string prefabName, bool attach) where T : MonoBehaviour
	{
		GameObject obj = spawn (prefabName, attach);
		if (obj) {
			return obj.GetComponent<T> ();
		}
		return null;
	}
	
}
