using Saga.Common;
using UnityEngine;

// The battle's controls: its skip and auto-fight buttons.
public class BattlePanel : MonoBehaviour
{
	[System.Flags]
	public enum PanelFlags
	{
		Tutorial = 1
	}

	public enum BattlePanelControls
	{
		None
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
}
