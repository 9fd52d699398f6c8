using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;

// Runs the dialogs of its XML (a tutorial's talk and steps). Each game event keeps its context (caster, target, slot,
// relation, boolValue, stringValue) and starts the dialogs it triggers whose conditions hold; running dialogs go on
// each frame in real time, as a dialog may stop the game's time.
public class DialogController : MonoBehaviour
{
	public static readonly Dictionary<string, Type> dialogConditionRegister = new Dictionary<string, Type> (StringComparer.OrdinalIgnoreCase) {
		{ "slot", typeof(DialogConditionSlot) }, { "popup", typeof(DialogConditionPopUp) },
		{ "caster", typeof(DialogConditionCaster) }, { "target", typeof(DialogConditionTarget) },
		{ "cooldown", typeof(DialogConditionCooldown) }, { "canMove", typeof(DialogConditionCanMove) },
		{ "quest", typeof(DialogConditionQuest) }, { "character", typeof(DialogConditionCharacter) },
		{ "exists", typeof(DialogConditionExists) }, { "location", typeof(DialogConditionLocation) },
		{ "death", typeof(DialogConditionDeath) }, { "health", typeof(DialogConditionHealth) },
		{ "tutorial", typeof(DialogConditionTutorial) }, { "relation", typeof(DialogConditionRelation) },
	};

	public TextAsset dialogsXml;
	public Dictionary<string, Type> dialogActionRegister = new Dictionary<string, Type> (StringComparer.OrdinalIgnoreCase);
	public List<Dialog> dialogs = new List<Dialog> ();
	List<Dialog> running = new List<Dialog> ();

	public BattleSlotBase caster;
	public BattleSlotBase target;
	public Slots slot;
	public Relation relation;
	public bool boolValue;
	public string stringValue;

	public virtual BattleSlots slots {
		get { return new BattleSlots (); }
	}

	// Subclasses register their action types by XML name.
	public virtual void registerActions ()
	{
	}

	// Registers the actions and reads the dialogs of the XML.
	public virtual void Init ()
	{
		registerActions ();
		dialogs.Clear ();
		XmlDocument document = new XmlDocument ();
		document.LoadXml (dialogsXml.text);
		foreach (XmlElement element in document.DocumentElement.GetElementsByTagName ("dialog")) {
			Dialog dialog = new Dialog ();
			dialog.Read (element, this);
			dialogs.Add (dialog);
		}
	}

	public virtual void OnDialogStarted (Dialog dialog)
	{
	}

	public virtual void OnDialogFinished (Dialog dialog)
	{
	}

	void Trigger (DialogTrigger trigger)
	{
		foreach (Dialog dialog in dialogs.ToArray ()) {
			if (!running.Contains (dialog) && dialog.CanRun (trigger)) {
				OnDialogStarted (dialog);
				dialog.Start ();
				if (dialog.IsRunning) {
					running.Add (dialog);
				} else {
					OnDialogFinished (dialog);
				}
			}
		}
	}

	void Update ()
	{
		foreach (Dialog dialog in running.ToArray ()) {
			dialog.Update (Time.unscaledDeltaTime);
			if (!dialog.IsRunning) {
				running.Remove (dialog);
				OnDialogFinished (dialog);
			}
		}
	}

	// The event's units; slot and relation are those of the unit it is about.
	void Context (BattleSlotBase caster, BattleSlotBase target, BattleSlotBase unit)
	{
		this.caster = caster;
		this.target = target;
		if (unit) {
			slot = unit.Slot;
			relation = unit.Relation;
		}
	}

	public void OnStart ()
	{
		Trigger (DialogTrigger.Start);
	}

	public void OnSkip (Relation turn)
	{
		relation = turn;
		Trigger (DialogTrigger.Skip);
	}

	public void OnTurn (Relation turn)
	{
		relation = turn;
		Trigger (DialogTrigger.Turn);
	}

	public void OnFinished (Relation winner)
	{
		relation = winner;
		Trigger (DialogTrigger.Finished);
	}

	public void OnPopUp (string popUpId, bool closed)
	{
		stringValue = popUpId;
		boolValue = closed;
		Trigger (DialogTrigger.PopUp);
	}

	public void OnUse (BattleSlotBase target, InventoryItemInfo item)
	{
		Context (null, target, target);
		Trigger (DialogTrigger.Use);
	}

	public void OnSwap (BattleSlotBase unit)
	{
		Context (unit, null, unit);
		Trigger (DialogTrigger.Swap);
	}

	public void OnSelect (BattleSlotBase unit)
	{
		Context (unit, null, unit);
		Trigger (DialogTrigger.Select);
	}

	public void OnDeselect (BattleSlotBase unit)
	{
		Context (unit, null, unit);
		Trigger (DialogTrigger.Deselect);
	}

	public void OnCharged (BattleSlotBase unit, SkillInfo skill)
	{
		Context (unit, null, unit);
		Trigger (DialogTrigger.Charge);
	}

	public void OnCast (BattleSlotBase caster, BattleSlotBase target)
	{
		Context (caster, target, caster);
		Trigger (DialogTrigger.Cast);
	}

	public void OnCantCastOnSelected (BattleSlotBase caster, BattleSlotBase target)
	{
		Context (caster, target, target);
		Trigger (DialogTrigger.CantCastOnSelected);
	}

	public void OnDeath (BattleSlotBase caster, BattleSlotBase target)
	{
		Context (caster, target, target);
		Trigger (DialogTrigger.Death);
	}

	// An action on a target: a critical hit, a block or an evasion triggers its dialogs; lost health triggers Damage.
	public void OnSkill (BattleSlotBase caster, BattleSlotBase target, Action action, float power, SkillPerformFlag flag)
	{
		Context (caster, target, target);
		if ((flag & SkillPerformFlag.Critical) != 0) {
			Trigger (DialogTrigger.Crit);
		}
		if ((flag & SkillPerformFlag.Blocked) != 0) {
			Trigger (DialogTrigger.Blocked);
		}
		if ((flag & SkillPerformFlag.Evaded) != 0) {
			Trigger (DialogTrigger.Evaded);
		}
		if (power < 0) {
			Trigger (DialogTrigger.Damage);
		}
	}
}
