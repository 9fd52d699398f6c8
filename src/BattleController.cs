using Saga.Common;
using UnityEngine;

// The battle in a scene: its slots (under the heroes' and the monsters' slot objects), its data, its panel and
// the user's selection. A tap on a unit or an item comes here as SelectCaster/SelectTarget/DeselectCaster/SelectItem.
public class BattleController : MonoBehaviour
{
	public static BattleController Instance;

	public BattleInfoBase battle;
	public BattlePanel battlePanel;
	public GameObject[] playerUnitsSlots;
	public GameObject[] hostileMonstersSlots;
	public SpawnPool trails;
	public float timeForAction = 0.5f;
	public float timeForAnimationMoveBack = 0.2f;
	public PackSelector packSelector;

	public InventoryItemInfo SelectedItem { get; private set; }

	public BattleSlotBase SelectedSlot { get; set; }

	// Whose turn it is, as the panel shows it.
	public Relation Turn { get { return battlePanel.Turn; } }

	void Awake ()
	{
		Instance = this;
	}

	public BattleSlots AllSlots {
		get {
			BattleSlots slots = new BattleSlots ();
			foreach (GameObject[] side in new GameObject[][] { playerUnitsSlots, hostileMonstersSlots }) {
				foreach (GameObject place in side) {
					BattleSlotBase slot = place.GetComponentInChildren<BattleSlotBase> ();
					if (slot) {
						slots.Add (slot);
					}
				}
			}
			return slots;
		}
	}

	public void SelectCaster (BattleSlotBase caster)
	{
		SelectedItem = null;
		SelectedSlot = caster;
		BattleHandler.Instance.callUnitSelected (caster);
	}

	public void DeselectCaster (BattleSlotBase caster)
	{
		SelectedSlot = null;
		resetUI ();
		BattleHandler.Instance.callUnitDeselected (caster);
	}

	// A slot the selection marked (it holds an action) is the target of the selected caster or item.
	public void SelectTarget (BattleSlotBase target)
	{
		if (target.Action != null) {
			BattleHandler.Instance.callTargetSelected (SelectedSlot, target);
		} else {
			BattleHandler.Instance.callCantBeSelectedAsTarget (target);
		}
	}

	public void SelectItem (InventoryItemInfo item)
	{
		SelectedSlot = null;
		SelectedItem = item;
		BattleHandler.Instance.callItemSelected (item);
	}

	// Two units change places (their slots and place objects), with no events raised.
	public void SwapUnitsNoEvents (BattleSlotBase a, BattleSlotBase b)
	{
		Slots slot = a.Slot;
		a.Slot = b.Slot;
		b.Slot = slot;
		Transform place = a.transform.parent;
		Vector3 position = a.transform.position;
		a.transform.SetParent (b.transform.parent);
		a.transform.position = b.transform.position;
		b.transform.SetParent (place);
		b.transform.position = position;
	}

	public void SetUnitCooldown (BattleSlotBase unit, int cooldown)
	{
		unit.setActualCooldown (cooldown);
	}

	public void DeselectItem ()
	{
		InventoryItemInfo item = SelectedItem;
		SelectedItem = null;
		resetUI ();
		BattleHandler.Instance.callItemDeselected (item);
	}

	public void resetUI ()
	{
		foreach (BattleSlotBase slot in AllSlots) {
			slot.setState (BattleSlotStates.Inactive, null);
			slot.setAsAOETarget (false);
		}
	}

	// A trail shows on the target.
	public void SpawnTrail (BattleSlotBase target, string trailName)
	{
		SpawnTrail (target, trailName, target.center.position);
	}

	// A trail flies from a position to the target.
	public void SpawnTrail (BattleSlotBase target, string trailName, Vector3 fromPosition)
	{
		GameObject trail = trails && !string.IsNullOrEmpty (trailName) ? trails.spawn (trailName, fromPosition) : null;
		if (trail) {
			MoveAnimation.CreateOrAdd (trail, fromPosition, target.center.position, timeForAction);
		}
	}

	// The position of a slot's place: the heroes' places in the order of their slots, the monsters' ones likewise
	// from FrontLeftMonster on.
	public static Vector3 getPositionForUnitAndSlot (BattleSlotBase unit, Slots slot)
	{
		bool monster = unit.Fraction == Fractions.Monsters;
		GameObject[] places = monster ? Instance.hostileMonstersSlots : Instance.playerUnitsSlots;
		int index = (int)System.Math.Log2 ((int)slot) - (monster ? 2 : 0);
		return places [index].transform.position;
	}

	// The music of the pack the battle is set in.
	public void playMusic ()
	{
		if (packSelector && packSelector.currentUIPack) {
			packSelector.currentUIPack.playMusic ();
		}
	}
}
