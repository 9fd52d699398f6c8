using UnityEngine;

// A unit's sounds: plays one of its clips by index while sound effects are on.
public class UnitAudioCollection : MonoBehaviour
{
	public AudioClip[] clips = new AudioClip[0];
	public AudioSource source;

	public void play (int index)
	{
		if (R.Sfx) {
			source.clip = clips [index];
			source.Play ();
		}
	}
}
