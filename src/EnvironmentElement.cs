using UnityEngine;

// A part of a battle's scenery that its pack shows and hides; each kind of part does that its own way.
public class EnvironmentElement : MonoBehaviour
{
	public virtual void Start ()
	{
	}

	public virtual void show ()
	{
	}

	public virtual void hide ()
	{
	}
}
