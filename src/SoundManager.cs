/*
 * Awake registers the single shared manager, keeps it across scene loads and reads the music and
 * effect settings from R once. The effects channel adds an audio source to this object the first
 * time a layer plays and reuses it afterwards, so a new sound on a layer cuts off the one playing
 * there.
 */
using System.Collections.Generic;
using UnityEngine;

// The game's sound: a music channel and a sound-effect channel with one source per layer; clips are found by name.
public class SoundManager : MonoBehaviour
{
	public class MusicChannel
	{
		public AudioSource source;

		public void pause ()
		{
			source.Pause ();
		}
	}

	public class SfxChannel
	{
		public bool enabled = true;
		internal SoundManager manager;
		Dictionary<SoundLayers, AudioSource> layers = new Dictionary<SoundLayers, AudioSource> ();

		public void playSound (SoundLayers layer, string clip, float volume)
		{
			if (!enabled) {
				return;
			}
			AudioSource source;
			if (!layers.TryGetValue (layer, out source)) {
				source = manager.gameObject.AddComponent<AudioSource> ();
				layers [layer] = source;
			}
			// Array.Find gives null when no clip has that name.
			source.clip = System.Array.Find (manager.clips, c => c.name == clip);
			source.volume = volume;
			source.Play ();
		}
	}

	public static SoundManager sharedManager;

	public AudioClip[] clips = new AudioClip[0];
	public MusicChannel music = new MusicChannel ();
	public SfxChannel sfx = new SfxChannel ();

	void Awake ()
	{
		sharedManager = this;
		DontDestroyOnLoad (gameObject);
		music.source = gameObject.AddComponent<AudioSource> ();
		music.source.mute = !R.Music;
		sfx.manager = this;
		sfx.enabled = R.Sfx;
	}
}
