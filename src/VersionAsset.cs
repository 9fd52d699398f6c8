using UnityEngine;

// The client's version (Resources "version").
public class VersionAsset : ScriptableObject
{
	/// <summary>
	/// All three read 0 until set in the asset.
	/// </summary>
	public int MajorVersion;
	public int MinorVersion;
	public int Build;
}
