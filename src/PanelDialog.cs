using UnityEngine;

// A dialog panel: a PanelManager opens it by its popUpId (activates it, then OnOpenned) and closes it
// (deactivates it, then OnClosed); its answer goes to OnPanelResult.
public class PanelDialog : MonoBehaviour
{
	public string popUpId;
	public PanelResultHandler OnPanelResult;

	public virtual void OnOpenned ()
	{
	}

	public virtual void OnClosed ()
	{
	}

	public virtual void Update ()
	{
	}

	internal void show ()
	{
		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
			OnOpenned ();
		}
	}

	public void hide ()
	{
		if (gameObject.activeSelf) {
			gameObject.SetActive (false);
			OnClosed ();
		}
	}

	public void hideDialog ()
	{
		hide ();
	}

	public void callPanelOnResult (DialogResult result)
	{
		if (OnPanelResult != null) {
			OnPanelResult (result);
		}
	}
}
