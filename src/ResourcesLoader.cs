using UnityEngine;

// Loads art by name from the folder of its set.
public static class ResourcesLoader
{
	public const string thumb_monster_unknown = "thumb_monster_unknown";

	public static T Load<T> (string name, ResourcesLoaderType type) where T : Object
	{
		return Resources.Load<T> (type + "/" + name);
	}
}
