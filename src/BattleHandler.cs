/*
 * BattleHandler is an event hub for the battle: each call* method raises its matching event and
 * skips it when nothing subscribed, so callers need no checks. Instance is set in Awake, and
 * BattleController reaches the handler through it. Only two calls do more than forward.
 * callTurnStarted counts cooldowns down before raising OnTurnStarted. callSkillPerformed raises
 * OnItemUsed before OnSkillPerformed when an item's skill ran.
 */
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;

// The battle's events; the battle raises them through the call* methods.
public class BattleHandler : MonoBehaviour
{
	public static BattleHandler Instance;

	public event BattleSlotCallback OnUnitSelected;
	public event BattleSlotCallback OnUnitDeselected;
	public event BattleSlotCallback OnCantBeSelectedAsTarget;
	public event BattleSlotsCallback OnTargetSelected;
	public event BattleSlotsCallback OnUnitKilled;
	public event BattleSkillCallback OnSkillPerformStarted;
	public event BattleSkillCallback OnSkillPerformed;
	public event BattleActionFlagCallback OnActionPerformed;
	public event System.Action<BattleSlotBase, BattleSlotBase, SkillInfo, Action> OnMainActionStarted;
	public event System.Action<InventoryItemInfo> OnItemSelected;
	public event System.Action<InventoryItemInfo> OnItemDeselected;
	public event System.Action<BattleSlotBase, Slots> OnUnitSlotChanged;
	public event BattleTurnCallback OnBattleStarted;
	public event BattleTurnCallback OnBattleEnded;
	public event BattleTurnCallback OnTurnChanged;
	public event BattleTurnCallback OnTurnSkipped;
	public event BattleSlotCallback OnUnitDraggingEnded;
	public event BattleUnitSkillCallback OnSkillCharged;
	public event BattleItemSlotCallback OnItemUsed;
	public event PopUpDelegate OnPanelShown;
	public event PopUpDelegate OnPanelHidden;
	public event BattleTurnCallback OnTurnStarted;
	public event BattleTurnCallback OnTurnEnded;
	public event BattleTurnCallback OnWaveStarted;
	public event BattleTurnCallback OnWaveEnded;
	public event BattleSlotCallback OnEffectUpdateStarted;
	public event BattleSlotCallback OnEffectUpdateEnded;
	public event System.Action OnLocalEffectsReset;
	public event BattleSkillCallback OnSkillMissed;
	public event System.Action<int> OnCoinsSpent;

	/// <summary>
	/// The type is nested, so subscribers to the panel events write it as
	/// BattleHandler.PopUpDelegate.
	/// </summary>
	public delegate void PopUpDelegate (PanelPopUpHelper popUp);

	void Awake ()
	{
		Instance = this;
	}

	public void callPanelShown (PanelPopUpHelper popUp)
	{
		// An event with no subscribers is null, and invoking it would throw a
		// NullReferenceException; every raiser below checks for that first.
		if (OnPanelShown != null) {
			OnPanelShown (popUp);
		}
	}

	public void callPanelHidden (PanelPopUpHelper popUp)
	{
		if (OnPanelHidden != null) {
			OnPanelHidden (popUp);
		}
	}

	/// <summary>
	/// BattleController.SelectCaster sets SelectedSlot before calling this, so handlers already see
	/// the new selection.
	/// </summary>
	public void callUnitSelected (BattleSlotBase unit)
	{
		if (OnUnitSelected != null) {
			OnUnitSelected (unit);
		}
	}

	/// <summary>
	/// DeselectCaster clears the selection and resets every slot's state before handlers hear of
	/// it.
	/// </summary>
	public void callUnitDeselected (BattleSlotBase unit)
	{
		if (OnUnitDeselected != null) {
			OnUnitDeselected (unit);
		}
	}

	public void callCantBeSelectedAsTarget (BattleSlotBase unit)
	{
		if (OnCantBeSelectedAsTarget != null) {
			OnCantBeSelectedAsTarget (unit);
		}
	}

	/// <summary>
	/// The caster is null when an item was selected, since SelectItem clears SelectedSlot and
	/// SelectTarget passes that slot on.
	/// </summary>
	public void callTargetSelected (BattleSlotBase caster, BattleSlotBase target)
	{
		if (OnTargetSelected != null) {
			OnTargetSelected (caster, target);
		}
	}

	public void callItemSelected (InventoryItemInfo item)
	{
		if (OnItemSelected != null) {
			OnItemSelected (item);
		}
	}

	public void callUnitKilled (BattleSlotBase caster, BattleSlotBase target)
	{
		if (OnUnitKilled != null) {
			OnUnitKilled (caster, target);
		}
	}

	public void callActionPerformed (BattleSlotBase caster, BattleSlotBase target, Action action, SkillPerformFlag flag, float power)
	{
		if (OnActionPerformed != null) {
			OnActionPerformed (caster, target, action, flag, power);
		}
	}

	public void callSkillPerformStarted (BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		if (OnSkillPerformStarted != null) {
			OnSkillPerformStarted (caster, target, skill);
		}
	}

	public void callMainActionStarted (BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Action action)
	{
		if (OnMainActionStarted != null) {
			OnMainActionStarted (caster, target, skill, action);
		}
	}

	// An item's skill (no caster; the item is the skill's user data) performed is the item used.
	public void callSkillPerformed (BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		// The item is looked for only when there is no caster. If the skill's user data is not an
		// InventoryItemInfo, the as-cast gives null and only OnSkillPerformed is raised.
		InventoryItemInfo item = caster == null ? skill._userData as InventoryItemInfo : null;
		if (item != null && OnItemUsed != null) {
			OnItemUsed (item, target);
		}
		if (OnSkillPerformed != null) {
			OnSkillPerformed (caster, target, skill);
		}
	}

	public void callSkillMissed (BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		if (OnSkillMissed != null) {
			OnSkillMissed (caster, target, skill);
		}
	}

	// Gems the player spent in the battle (a revive).
	public void callCoinsSpent (int coins)
	{
		if (OnCoinsSpent != null) {
			OnCoinsSpent (coins);
		}
	}

	public void callItemDeselected (InventoryItemInfo item)
	{
		if (OnItemDeselected != null) {
			OnItemDeselected (item);
		}
	}

	/// <summary>
	/// The event is passed in by value, so the helper gets its current subscriber list, or null
	/// when there are none.
	/// </summary>
	static void call (BattleTurnCallback callback, Relation relation)
	{
		if (callback != null) {
			callback (relation);
		}
	}

	public void callBattleStarted (Relation relation)
	{
		call (OnBattleStarted, relation);
	}

	public void callBattleEnded (Relation winner)
	{
		call (OnBattleEnded, winner);
	}

	// A side's turn starts: the cooldowns of its living units count down by one.
	public void callTurnStarted (Relation turn)
	{
		// AllSlots is rebuilt from the slot objects on each call. A cooldown of 3 drops to 2, and
		// 0 stays 0 because of Math.Max. The counting happens before OnTurnStarted, so subscribers
		// see the lowered values.
		foreach (BattleSlotBase slot in BattleController.Instance.AllSlots.Alive ().WithRelation (turn)) {
			slot.setActualCooldown (System.Math.Max (slot.Cooldown - 1, 0));
		}
		call (OnTurnStarted, turn);
	}

	public void callTurnEnded (Relation turn)
	{
		call (OnTurnEnded, turn);
	}

	public void callTurnChanged (Relation relation)
	{
		call (OnTurnChanged, relation);
	}

	public void callTurnSkipped (Relation turn)
	{
		call (OnTurnSkipped, turn);
	}

	public void callSkillCharged (BattleSlotBase unit, SkillInfo skill)
	{
		if (OnSkillCharged != null) {
			OnSkillCharged (unit, skill);
		}
	}

	public void callWaveStarted (Relation relation)
	{
		call (OnWaveStarted, relation);
	}

	public void callWaveEnded (Relation relation)
	{
		call (OnWaveEnded, relation);
	}

	public void callEffectUpdateStarted (BattleSlotBase slot)
	{
		if (OnEffectUpdateStarted != null) {
			OnEffectUpdateStarted (slot);
		}
	}

	public void callEffectUpdateEnded (BattleSlotBase slot)
	{
		if (OnEffectUpdateEnded != null) {
			OnEffectUpdateEnded (slot);
		}
	}

	public void callLocalEffectsReset ()
	{
		if (OnLocalEffectsReset != null) {
			OnLocalEffectsReset ();
		}
	}
}
