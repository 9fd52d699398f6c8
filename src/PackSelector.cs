using UnityEngine;

// Holds the pack (the setting: scenery and music) the battle takes place in.
public class PackSelector : MonoBehaviour
{
	/// <summary>
	/// Public, so other components read and replace the current pack directly.
	/// </summary>
	public UIPack currentUIPack;
}
