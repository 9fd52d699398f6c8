using UnityEngine;
using UnityEngine.EventSystems;

// Gives the scene's UI EventSystem to code that turns UI input off and on.
public class EventSystemHelper : MonoBehaviour
{
	public static EventSystemHelper Instance;

	public EventSystem eventSystem;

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
