using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Builds scene objects the way a host does: inactive object, components, fields, then activation.
static class Scene
{
	public static GameObject Object (string name, Transform parent = null)
	{
		GameObject go = new GameObject (name);
		// Inactive from the start, so no component wakes before its fields are set.
		go.SetActive (false);
		if (parent != null) {
			go.transform.SetParent (parent);
		}
		return go;
	}

	public static T Add<T> (GameObject go, Action<T> setup = null) where T : Component
	{
		T component = go.AddComponent<T> ();
		if (setup != null) {
			// Setup runs while the object is still inactive, so Awake and OnEnable see the fields
			// once it is activated.
			setup (component);
		}
		return component;
	}
}
