// Stand-in for Unity's assets and rendering/audio components; art and sound are blank placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset () : this (string.Empty)
		{
		}

		public TextAsset (string text)
		{
			content = text;
		}

		public string text { get { return content; } }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public void SetColor (string name, Color value)
		{
			colors [name] = value;
		}

		public Color GetColor (string name)
		{
			Color value;
			return colors.TryGetValue (name, out value) ? value : default(Color);
		}

		internal override Object CloneAsset ()
		{
			Material copy = (Material)base.CloneAsset ();
			copy.colors = new Dictionary<string, Color> (colors);
			return copy;
		}
	}

	public class Camera : Behaviour
	{
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }

		public Camera worldCamera { get; set; }

		public float planeDistance { get; set; } = 100;

		public int sortingOrder { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value)
		{
			bools [name] = value;
		}

		public bool GetBool (string name)
		{
			bool value;
			return bools.TryGetValue (name, out value) && value;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public bool isPlaying { get; private set; }

		public void Play ()
		{
			// isPlaying stays true until Stop or Pause, even with no clip set; Unity clears it by
			// itself when a clip that does not loop reaches its end.
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}

		public bool mute { get; set; }

		public float volume { get; set; } = 1;

		public void Pause ()
		{
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10;

		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
		}
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
