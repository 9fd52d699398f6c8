using UnityEngine;

// A battle's setting: its scenery and its music.
public class UIPack : MonoBehaviour
{
	public AudioSource music;

	public void playMusic ()
	{
		music.Play ();
	}

	public void stopMusic ()
	{
		music.Stop ();
	}
}
