/*
 * Object pool keyed by prefab name. When deactivateOnDestroy is set, spawn reuses an inactive
 * pooled instance with that name. Otherwise it instantiates the prefab found by PrefabManager,
 * names it after the prefab, parents it and adds it to the pool. destroy either deactivates the
 * object for reuse or removes it from the pool and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnPool : MonoBehaviour
{
	public PrefabManager prefabManager;
	
	public Transform parentTransform = null;

	public bool deactivateOnDestroy = true;
	
	[HideInInspector]
	public List<GameObject> pool = new List<GameObject> ();

	public GameObject spawn (string aname)
	{
		if (deactivateOnDestroy) {
			GameObject objInactive = findInactiveGameObject (aname);
			if (objInactive != null) {
				objInactive.SetActive (true);
				return objInactive;
			}
		}
		
		GameObject prefab = prefabManager.findPrefabByName (aname);
		if (prefab) {
			return spawn (prefab);
		}
		return null;
	}
	
	public GameObject spawn (string aname, Vector3 position)
	{
		GameObject obj = spawn (aname);
		if (obj) {
			obj.transform.position = position;
		}
		return obj;
	}
	
	public void destroy (GameObject obj)
	{
		if (obj) {
			if (deactivateOnDestroy) {
				obj.SetActive (false);
			}
			else
			{
				pool.Remove (obj);
				Destroy(obj);
			}
		}
	}
	
	GameObject findInactiveGameObject (string aname)
	{
		for (int i = 0; i < pool.Count; i++) {
			if (pool [i].activeSelf == false && pool [i].name == aname) {
				return pool [i];
			}
		}
		return null;
	}
	
	GameObject spawn (GameObject prefab)
	{	
		if (prefab) {
			GameObject obj = Instantiate (prefab) as GameObject;
			// Instantiate appends a clone suffix to the name; restoring the prefab name is what
			// lets findInactiveGameObject match it later.
			obj.name = prefab.name;
			if (parentTransform) {
				obj.transform.SetParent (parentTransform);
			}
			pool.Add (obj);
			return obj;
		}
		return null;
	}
}
