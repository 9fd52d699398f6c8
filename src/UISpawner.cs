using System.Collections.Generic;
using UnityEngine;

// Spawns copies of its template under itself (attach: fitted to it, scale one, depth zero), removes and clears them.
public class UISpawner : MonoBehaviour
{
	public GameObject prefab;

	public T spawn<T> (bool attach = false) where T : Component
	{
		GameObject obj = Instantiate (prefab);
		obj.transform.SetParent (transform);
		if (attach) {
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3 (obj.transform.localPosition.x, obj.transform.localPosition.y, 0f);
		}
		obj.SetActive (true);
		return obj.GetComponent<T> ();
	}

	public void clear ()
	{
		List<Transform> children = new List<Transform> ();
		foreach (Transform child in transform) {
			children.Add (child);
		}
		foreach (Transform child in children) {
			if (child.gameObject != prefab) {
				remove (child.gameObject);
			}
		}
	}

	public void remove (GameObject obj)
	{
		Destroy (obj);
	}
}
