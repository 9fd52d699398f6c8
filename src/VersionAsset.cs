using UnityEngine;

// The client's own version (the "version" asset).
public class VersionAsset : ScriptableObject
{
	public int MajorVersion;
	public int MinorVersion;
	public int Build;
}
