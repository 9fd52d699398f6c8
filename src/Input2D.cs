using UnityEngine;

// The scene's touch input on the 2D world, as one component that can be turned off and on (HideLoader turns it on).
public class Input2D : MonoBehaviour
{
	public static Input2D Instance;

	void Awake ()
	{
		Instance = this;
	}

	void OnDestroy ()
	{
		if (Instance == this) {
			Instance = null;
		}
	}
}
