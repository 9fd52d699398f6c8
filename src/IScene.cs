using UnityEngine;

// A scene's controller: init on its first frame, initDelayed on the next, then update every frame.
public abstract class IScene : MonoBehaviour
{
	public static IScene CurrentScene;

	public bool isReady { get; private set; }

	int frames;

	void Start ()
	{
		CurrentScene = this;
		init ();
	}

	void Update ()
	{
		frames++;
		if (frames == 2) {
			initDelayed ();
		}
		if (frames >= 2) {
			update ();
		}
	}

	void OnDestroy ()
	{
		if (CurrentScene == this) {
			CurrentScene = null;
		}
	}

	public virtual void init ()
	{
	}

	public virtual void initDelayed ()
	{
	}

	public virtual void update ()
	{
	}

	public void setReady ()
	{
		isReady = true;
	}
}
