using Saga.Common;
using UnityEngine;
using UnityEngine.UI;

// The battle's controls: its skip and auto-fight buttons, which the tutorial's dialogs show, hide, lock and take
// over (overrideFlags: the options panel reads the tutorial's); the hints (a hand tapping, holding or dragging)
// and the info baloon pointing at things.
public class BattlePanel : MonoBehaviour
{
	[System.Flags]
	public enum PanelFlags
	{
		Tutorial = 1,
		Skip = 2,
		Auto = 4
	}

	// A control's flag in PanelFlags is 1 << (control - 1).
	public enum BattlePanelControls
	{
		None,
		Tutorial,
		Skip,
		Auto
	}

	public enum BaloonDirection
	{
		Left
	}

	public enum BaloonIcon
	{
		Boss
	}

	public enum BaloonOverlay
	{
		None
	}

	public enum BaloonTargetCorner
	{
		Auto
	}

	public PanelFlags overrideFlags;
	public RectTransform[] controls;
	public Transform hintTap;
	public Transform hintHold;
	public Transform hintMove;
	public RectTransform baloonInfo;
	public Text baloonInfoText;
	Vector3 moveFrom, moveTo;
	float moveTime;

	public event System.Action OnPushedSkip;
	public event System.Action<bool> OnPushedAuto;

	// Whose turn the panel shows.
	public Relation Turn { get; private set; }

	public void setTurn (Relation relation)
	{
		Turn = relation;
	}

	// The skip button.
	public void pushSkip ()
	{
		BattleHandler.Instance.callTurnSkipped (Turn);
		if (OnPushedSkip != null) {
			OnPushedSkip ();
		}
	}

	// The auto-fight button: the player's setting changes and is kept.
	public void toggleAutofightValue ()
	{
		bool autoFight = !PlayerInfo.sharedInstance.settings.autoFight;
		PlayerInfo.sharedInstance.settings.autoFight = autoFight;
		PlayerInfo.sharedInstance.Save ();
		if (OnPushedAuto != null) {
			OnPushedAuto (autoFight);
		}
	}

	// A control's object, by its index in controls (none for None and Tutorial).
	public RectTransform getRectTransformById (BattlePanelControls control)
	{
		return (int)control < controls.Length ? controls [(int)control] : null;
	}

	public void overrideControl (BattlePanelControls control, bool enable)
	{
		PanelFlags flag = (PanelFlags)(1 << ((int)control - 1));
		overrideFlags = enable ? overrideFlags | flag : overrideFlags & ~flag;
	}

	public void setControlState (BattlePanelControls control, bool enable, bool visible)
	{
		RectTransform rt = getRectTransformById (control);
		if (rt) {
			rt.gameObject.SetActive (visible);
			rt.GetComponent<Selectable> ().interactable = enable;
		}
	}

	public void showHint (Vector3 position)
	{
		showHint (hintTap, position);
	}

	public void showHintHolding (Vector3 position)
	{
		showHint (hintHold, position);
	}

	// The hand goes from one place to the other, again and again, a second each time.
	public void showHintMoving (Vector3 from, Vector3 to)
	{
		moveFrom = from;
		moveTo = to;
		moveTime = 0;
		showHint (hintMove, from);
	}

	void showHint (Transform hint, Vector3 position)
	{
		hideHint ();
		hint.position = position;
		hint.gameObject.SetActive (true);
	}

	public void hideHint ()
	{
		hintTap.gameObject.SetActive (false);
		hintHold.gameObject.SetActive (false);
		hintMove.gameObject.SetActive (false);
	}

	public void showBaloonInfo (RectTransform target, string text, BaloonDirection direction, BaloonOverlay overlay, BaloonIcon icon, BaloonTargetCorner corner)
	{
		showBaloonInfo (target.position, text, direction, overlay, icon);
	}

	public void showBaloonInfo (Vector3 position, string text, BaloonDirection direction, BaloonOverlay overlay, BaloonIcon icon)
	{
		baloonInfoText.text = text;
		baloonInfo.position = position;
		baloonInfo.gameObject.SetActive (true);
	}

	public void hideBaloonInfo ()
	{
		baloonInfo.gameObject.SetActive (false);
	}

	// Hints go on in real time: a dialog may stop the game's.
	void Update ()
	{
		if (hintMove && hintMove.gameObject.activeSelf) {
			moveTime += Time.unscaledDeltaTime;
			hintMove.position = moveFrom + (moveTo - moveFrom) * (moveTime % 1f);
		}
	}
}
