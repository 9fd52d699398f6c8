// Stand-in for Unity's UnityEngine.UI, EventSystems, SceneManagement and CrashLog modules.
using System;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;

		public Canvas canvas { get { return GetComponentInParent<Canvas> (); } }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		public float fillAmount { get; set; } = 1;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	/// <summary>
	/// No onClick event, unlike Unity's Button, so clicks can't be wired to handlers through it
	/// here.
	/// </summary>
	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class ScrollRect : MonoBehaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown (PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp (PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick (PointerEventData eventData);
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect (BaseEventData eventData);
	}

	public class EventSystem : Behaviour
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene (string sceneName)
		{
			StandIn.LoadScene (sceneName);
		}

		public static void LoadScene (int sceneBuildIndex)
		{
			StandIn.LoadScene (sceneBuildIndex);
		}
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init (string cloudProjectId, string appVersion, string userId)
		{
			// Only logs its arguments; Unity's version starts crash reporting for the game.
			Debug.LogFormat ("CrashReporting.Init: project {0}, version {1}, user {2}", cloudProjectId, appVersion, userId);
		}
	}
}
