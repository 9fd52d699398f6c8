using UnityEngine;

// The menus' music player: plays one of its music clips by index.
public class AESoundManager : MonoBehaviour
{
	public static AESoundManager Instance;

	public AudioClip[] music = new AudioClip[0];
	internal AudioSource source;

	void Awake ()
	{
		if (Instance) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (gameObject);
		source = gameObject.AddComponent<AudioSource> ();
	}

	public void PlayMusic (int index)
	{
		source.clip = music [index];
		source.Play ();
	}
}
