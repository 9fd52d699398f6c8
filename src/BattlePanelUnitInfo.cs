using UnityEngine;
using UnityEngine.EventSystems;

// The battle panel's unit info button: it keeps the unit the user tapped last (a caster or a target), and a tap
// opens the unit info dialog on it (which keeps the tab it showed last).
public class BattlePanelUnitInfo : MonoBehaviour, IPointerClickHandler
{
	public static int LastTabIndex;
	public static BattleSlotBase LastSelectedUnit;

	public string popUpId = "unitInfo";

	void Start ()
	{
		BattleHandler.Instance.OnUnitSelected += OnUnitSelected;
		BattleHandler.Instance.OnTargetSelected += OnTargetSelected;
	}

	void OnDestroy ()
	{
		if (BattleHandler.Instance) {
			BattleHandler.Instance.OnUnitSelected -= OnUnitSelected;
			BattleHandler.Instance.OnTargetSelected -= OnTargetSelected;
		}
	}

	void OnUnitSelected (BattleSlotBase unit)
	{
		LastSelectedUnit = unit;
	}

	void OnTargetSelected (BattleSlotBase caster, BattleSlotBase target)
	{
		LastSelectedUnit = target;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		PanelManager.main.showDialog (popUpId);
	}
}
