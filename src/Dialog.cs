using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

// A dialog of a DialogController's XML: the event that triggers it (Always: any), the conditions that must all hold,
// how often it may run, how it shows, and its actions, run one after another.
public class Dialog : Container
{
	public DialogTrigger trigger;
	public DialogRepeatCount repeat;
	public DialogShowOptions options;
	public List<IDialogCondition> conditions = new List<IDialogCondition> ();
	public List<IDialogAction> actions = new List<IDialogAction> ();
	public int runs;
	int current;

	public bool IsRunning { get { return current < actions.Count; } }

	public override void Read (XmlElement element, DialogController controller)
	{
		base.Read (element, controller);
		trigger = readEnum (element, "trigger", DialogTrigger.Always);
		repeat = readEnum (element, "repeat", DialogRepeatCount.Once);
		options = readEnum (element, "options", DialogShowOptions.Default);
		foreach (XmlNode node in element.ChildNodes) {
			XmlElement child = node as XmlElement;
			Type type;
			if (child == null) {
				continue;
			} else if (DialogController.dialogConditionRegister.TryGetValue (child.Name, out type)) {
				IDialogCondition condition = (IDialogCondition)Activator.CreateInstance (type);
				condition.dialog = this;
				condition.Read (child);
				conditions.Add (condition);
			} else if (controller.dialogActionRegister.TryGetValue (child.Name, out type)) {
				IDialogAction action = (IDialogAction)Activator.CreateInstance (type);
				action.dialog = this;
				action.Read (child);
				actions.Add (action);
			} else {
				Debug.LogErrorFormat ("Dialog {0}: unknown element '{1}'", id, child.Name);
			}
		}
		current = actions.Count;
	}

	static T readEnum<T> (XmlElement element, string fieldName, T defaultValue) where T : struct
	{
		T value = defaultValue;
		if (element.HasAttribute (fieldName) && !Enum.TryParse (element.GetAttribute (fieldName), true, out value)) {
			Debug.LogErrorFormat ("Invalid value '{0}' for field {1}", element.GetAttribute (fieldName), fieldName);
			value = defaultValue;
		}
		return value;
	}

	// It may run on this event: active, triggered by it, runs left (Never: none, Once: one), all conditions hold.
	public bool CanRun (DialogTrigger trigger)
	{
		return active && (this.trigger == trigger || this.trigger == DialogTrigger.Always)
			&& (repeat == DialogRepeatCount.Always || runs < (int)repeat) && conditions.TrueForAll (c => c.evaluate ());
	}

	public void Start ()
	{
		runs++;
		current = 0;
		StartActions ();
	}

	// Starts the actions from the current one on, until one keeps running.
	void StartActions ()
	{
		for (; current < actions.Count; current++) {
			actions [current].Start ();
			if (!actions [current].finished) {
				return;
			}
		}
	}

	public void Update (float dt)
	{
		IDialogAction action = actions [current];
		action.Update (dt);
		if (action.finished) {
			current++;
			StartActions ();
		}
	}
}
