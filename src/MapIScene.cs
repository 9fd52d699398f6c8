using UnityEngine;

/// <summary>
/// The field below is static: it outlives scene loads and is shared by all instances.
/// </summary>
public class MapIScene : MonoBehaviour
{
	// when the login scene started loading the map (AE.Utils.Miliseconds)
	public static long timeSinceStartLoadingMap;
}
