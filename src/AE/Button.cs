using UnityEngine;
using UnityEngine.EventSystems;

namespace AE
{
	// The game's own button: a click runs OnClick while input is enabled (R.InputEnabled); Highlighted marks the chosen one.
	public class Button : MonoBehaviour, IPointerClickHandler
	{
		public bool Highlighted { get; set; }

		protected virtual void Awake ()
		{
		}

		protected virtual void OnDestroy ()
		{
		}

		protected virtual void OnClick ()
		{
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			if (R.InputEnabled) {
				OnClick ();
			}
		}
	}
}
