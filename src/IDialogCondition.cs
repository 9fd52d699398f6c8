/*
 * Dialog conditions. IDialogCondition supplies static comparators for int, bool, float and string
 * values, plus XML attribute readers that fall back to defaults. Each subclass reads its
 * attributes once in Read. Its evaluate then compares live state (dialog.controller,
 * BattleController.Instance or TutorialManager.Instance) against those stored values with the
 * parsed operator. The dialog field must be assigned before evaluate runs, since most subclasses
 * read dialog.controller. Container is a separate base that holds an id, an active flag and a
 * DialogController read from XML, with empty enable and disable hooks.
 */
using UnityEngine;
using System.Xml;
using System;
using Saga.Common;
using Saga;
using Saga.Utils;
using Convert = Saga.Utils.Convert;

public class IDialogCondition
{
    public Dialog dialog;

    /// <summary>
    /// Any operator without a case, here or in the other overloads, makes the condition false
    /// rather than throwing.
    /// </summary>
    public static bool evaluateValue(int valueLeft, int valueRight, DialogConditionOperator op)
    {
        switch(op)
        {
            case DialogConditionOperator.Equal      : return valueLeft == valueRight;
            case DialogConditionOperator.Less       : return valueLeft < valueRight;
            case DialogConditionOperator.LessOrEqual: return valueLeft <= valueRight;
            case DialogConditionOperator.Greater    : return valueLeft > valueRight;
            case DialogConditionOperator.GreaterOrEqual: return valueLeft >= valueRight;
            case DialogConditionOperator.Not        : return valueLeft != valueRight;
            default: return false;
        }
    }

    /// <summary>
    /// Booleans support only Equal and Not. For example, Less on (false, true) returns false
    /// through the default branch.
    /// </summary>
    public static bool evaluateValue(bool valueLeft, bool valueRight, DialogConditionOperator op)
    {
        switch(op)
        {
            case DialogConditionOperator.Equal      : return valueLeft == valueRight;
            case DialogConditionOperator.Not        : return valueLeft != valueRight;
            default: return false;
        }
    }

    /// <summary>
    /// Equal is an exact float comparison, so a computed ratio of 0.4999 does not equal a stored
    /// 0.5.
    /// </summary>
    public static bool evaluateValue(float valueLeft, float valueRight, DialogConditionOperator op)
    {
        switch(op)
        {
            case DialogConditionOperator.Equal      : return valueLeft == valueRight;
            case DialogConditionOperator.Less       : return valueLeft < valueRight;
            case DialogConditionOperator.LessOrEqual: return valueLeft <= valueRight;
            case DialogConditionOperator.Greater    : return valueLeft > valueRight;
            case DialogConditionOperator.GreaterOrEqual: return valueLeft >= valueRight;
            case DialogConditionOperator.Not        : return valueLeft != valueRight;
            default: return false;
        }
    }

    /// <summary>
    /// Uses C# string equality, which compares by value; two nulls compare equal, and null differs
    /// from an empty string.
    /// </summary>
    public static bool evaluateValue(string valueLeft, string valueRight, DialogConditionOperator op)
    {
        switch(op)
        {
            case DialogConditionOperator.Equal      : return valueLeft == valueRight;
            case DialogConditionOperator.Not        : return valueLeft != valueRight;
            default: return false;
        }
    }

    /// <summary>
    /// Parses case-insensitively, so "lessorequal" yields LessOrEqual. A missing attribute silently
    /// keeps the default; an unparsable one logs an error and also keeps the default.
    /// </summary>
    public static DialogConditionOperator readOperator(XmlElement element, DialogConditionOperator defaultOperator = DialogConditionOperator.Equal, string fieldName = "op")
    {
        DialogConditionOperator op = defaultOperator;

        if(element.HasAttribute(fieldName)) {
            try 
            {
                op = (DialogConditionOperator)Enum.Parse(typeof(DialogConditionOperator), element.GetAttribute(fieldName), true);
            } 
            catch(Exception)
            {
                Debug.LogErrorFormat("Invalid value '{0}' for field {1}", element.GetAttribute(fieldName), fieldName);
            }
        }

        return op;
    }

    /// <summary>
    /// Same fallback pattern as readOperator, defaulting to Slot_1.
    /// </summary>
    public static Slots readSlot(XmlElement element, Slots defaultValue = Slots.Slot_1, string fieldName = "slot")
    {
        Slots slot = defaultValue;

        if(element.HasAttribute(fieldName)) {
            try 
            {
                slot = (Slots)Enum.Parse(typeof(Slots), element.GetAttribute(fieldName), true);
            } 
            catch(Exception)
            {
                Debug.LogErrorFormat("Invalid value '{0}' for field {1}", element.GetAttribute(fieldName), fieldName);
            }
        }

        return slot;
    }

    /// <summary>
    /// Same fallback pattern, defaulting to Relation.Self.
    /// </summary>
    public static Relation readRelation(XmlElement element, Relation defaultValue = Relation.Self, string fieldName = "relation")
    {
        Relation relation = defaultValue;

        if(element.HasAttribute(fieldName)) {
            try 
            {
                relation = (Relation)Enum.Parse(typeof(Relation), element.GetAttribute(fieldName), true);
            } 
            catch(Exception)
            {
                Debug.LogErrorFormat("Invalid value '{0}' for field {1}", element.GetAttribute(fieldName), fieldName);
            }
        }

        return relation; 
    }

	/// <summary>
	/// The default attribute name is "state", but DialogConditionTutorial passes "step".
	/// </summary>
	public static TutorialStep readTutorialStep(XmlElement element, TutorialStep defaultValue = TutorialStep.NA, string fieldName = "state")
	{
		TutorialStep step = defaultValue;

		if(element.HasAttribute(fieldName)) {
			try 
			{
				step = (TutorialStep)Enum.Parse(typeof(TutorialStep), element.GetAttribute(fieldName), true);
			} 
			catch(Exception)
			{
				Debug.LogErrorFormat("Invalid value '{0}' for field {1}", element.GetAttribute(fieldName), fieldName);
			}
		}

		return step; 
	}
    
    /// <summary>
    /// The default is used both when the attribute is absent and as Convert.toBool's fallback.
    /// </summary>
    public static bool readBool(XmlElement element, string fieldName, bool defaultValue = false)
    {
        bool value = defaultValue;

        if(element.HasAttribute(fieldName))
            value = Convert.toBool(element.GetAttribute(fieldName), defaultValue);

        return value;
    }

	/// <summary>
	/// An attribute that is present but empty returns "", not the default. Callers that pass null
	/// as the default can therefore tell an absent attribute from an empty one.
	/// </summary>
	public static string readString(XmlElement element, string fieldName, string defaultValue = "")
	{
		string value = defaultValue;

		if(element.HasAttribute(fieldName))
			value = element.GetAttribute(fieldName);

		return value;
	}

	public static int readInt(XmlElement element, string fieldName, int defaultValue = 0)
	{
		int value = defaultValue;

		if(element.HasAttribute(fieldName))
			value = Convert.toInt(element.GetAttribute(fieldName), defaultValue);

		return value;
	}

    /// <summary>
    /// The base condition is always false and its Read reads nothing; subclasses override both.
    /// </summary>
    public virtual bool evaluate()
    {
        return false;
    }

    public virtual void Read(XmlElement element)
    {}
}

/// <summary>
/// Compares the controller's current slot with the configured slot as integers, so ordering
/// operators follow the enum's underlying values.
/// </summary>
public class DialogConditionSlot : IDialogCondition
{
    private Slots slot;
    private DialogConditionOperator op;

    public override void Read(XmlElement element)
    {
        base.Read(element);

        op = readOperator(element);
        slot = readSlot(element);
    }

    public override bool evaluate()
    {
        return evaluateValue((int)dialog.controller.slot, (int)slot, op);
    }
}


public class DialogConditionPopUp : IDialogCondition
{
    private string id;
    private bool closed;
    private DialogConditionOperator op;

    public override void Read(XmlElement element)
    {
        base.Read(element);

        op = readOperator(element);
        id = readString(element, "id");
        closed = readBool(element, "closed");
    }

    /// <summary>
    /// Without an id, only the closed flag is tested. With an id, the same operator applies to both
    /// parts and both must hold: under Not, the id and the flag must each differ.
    /// </summary>
    public override bool evaluate()
    {
        if(string.IsNullOrEmpty(id))
        {
            return evaluateValue(dialog.controller.boolValue, closed, op);
        }
        else
        {
            return evaluateValue(dialog.controller.stringValue, id, op) && 
                    evaluateValue(dialog.controller.boolValue, closed, op);
        }
    }
}

/// <summary>
/// Reads no attributes and always evaluates to false.
/// </summary>
public class DialogConditionCaster : IDialogCondition
{
    public override void Read(XmlElement element)
    {
        base.Read(element);
    }

    public override bool evaluate()
    {
        return false;
    }
}

/// <summary>
/// Reads no attributes and always evaluates to false.
/// </summary>
public class DialogConditionTarget : IDialogCondition
{
    public override void Read(XmlElement element)
    {
        base.Read(element);
    }

    public override bool evaluate()
    {
        return false;
    }
}

/// <summary>
/// Picks its subject in one of three ways: by relation and slot when a slot attribute exists, else
/// by character id, else the controller's caster.
/// </summary>
public class DialogConditionCooldown : IDialogCondition
{
    private Slots slot;
    private Relation relation;
    private string characterId;
    private int cooldown;
    private DialogConditionOperator op;
    private bool isSlot = false;

    public override void Read(XmlElement element)
    {
        base.Read(element);

		// Fields for the unused mode are reset so that a re-read element does not keep stale
		// values.
		if(element.HasAttribute("slot")){
            characterId = null;
            slot = readSlot(element);
            relation = readRelation(element);
            isSlot = true;
		}else{
			slot = Slots.Slot_1;
			relation = Relation.Self;
			// A null default marks a missing characterId, which evaluate uses to fall back to the
			// caster.
			characterId = readString (element, "characterId", null);
			isSlot = false;
		}

        op = readOperator(element);
    	// A missing cooldown compares against 0.
    	cooldown = readInt (element, "cooldown");
    }

    public override bool evaluate()
    {
        if (isSlot) {
            var s = dialog.controller.slots.WithRelation (relation).AtSlot (slot);
            // The slot's bool conversion acts as a presence check, so a missing slot makes the
            // condition false even under Not.
            return s && evaluateValue (s.Cooldown, cooldown, op);
        } else if (!string.IsNullOrEmpty (characterId)) {
            var s = dialog.controller.slots.WithCharacterId (characterId);
            return s && evaluateValue (s.Cooldown, cooldown, op);
        } else {
            var s = dialog.controller.caster;
            return s && evaluateValue (s.Cooldown, cooldown, op);
        }
    }
}

/// <summary>
/// Like the cooldown condition, but without the caster fallback: with no slot attribute, the lookup
/// always goes by characterId, even when it is null.
/// </summary>
public class DialogConditionCanMove : IDialogCondition
{
    private Slots slot;
    private Relation relation;
    private string characterId;
    private DialogConditionOperator op;
    private bool canMove;
	private bool isSlot;

    public override void Read(XmlElement element)
    {
        base.Read(element);

		if (element.HasAttribute ("slot")) {
			characterId = null;
			slot = readSlot (element);
			relation = readRelation (element);
			isSlot = true;
		} else {
			slot = Slots.Slot_1;
			relation = Relation.Self;
			characterId = readString (element, "characterId", null);
			isSlot = false;
		}

        op = readOperator(element);
        // The expected movability defaults to false.
        canMove = readBool(element, "value", false);
    }

    public override bool evaluate()
    {
		if (isSlot) {
			var s = dialog.controller.slots.WithRelation (relation).AtSlot (slot);            
			return s && evaluateValue (s.canMove (), canMove, op);
		} else {
			var s = dialog.controller.slots.WithCharacterId (characterId);
			return s && evaluateValue (s.canMove (), canMove, op);
		}
    }
}

public class DialogConditionQuest : IDialogCondition
{
    private string questId;
    private DialogConditionOperator op;

    public override void Read(XmlElement element)
    {
        base.Read(element);

        op = readOperator(element);
        questId = readString(element, "questId");
    }

    public override bool evaluate()
    {
        // Compares the current battle's SubQuestId; a missing questId compares against "".
        return evaluateValue(BattleController.Instance.battle.SubQuestId, questId, op);
    }
}

/// <summary>
/// characterId is tested against the caster's entity, and only when it is absent is targetId tested
/// against the target's entity.
/// </summary>
public class DialogConditionCharacter : IDialogCondition
{
    private string characterId;
    private string targetId;
    private DialogConditionOperator op;

    public override void Read(XmlElement element)
    {
        base.Read(element);

        characterId = readString(element, "characterId", null);
        targetId = readString(element, "targetId", null);
        op = readOperator(element);
    }

    public override bool evaluate()
    {     
        if(!string.IsNullOrEmpty(characterId))
        {
            if(dialog.controller.caster != null && dialog.controller.caster.Entity != null)
                return evaluateValue(dialog.controller.caster.Entity.CharacterID, characterId, op);     
        }
        else if(!string.IsNullOrEmpty(targetId))
        {
			if(dialog.controller.target != null && dialog.controller.target.Entity != null) {
				return evaluateValue(dialog.controller.target.Entity.CharacterID, targetId, op);         
			}
        }

        // A missing caster, target or entity, or no ids at all, gives false regardless of
        // operator.
        return false;       
    }
}

/// <summary>
/// By default (value true, op Equal) the condition asks whether a slot with this character id is
/// present.
/// </summary>
public class DialogConditionExists : IDialogCondition
{
	private string characterId;
	private DialogConditionOperator op;
    private bool exists = true;

	public override void Read(XmlElement element)
	{   
		base.Read(element);
		characterId = readString(element, "characterId", null);
        exists = readBool(element, "value", true);
		op = readOperator(element);
	}

	public override bool evaluate()
	{   
		var s = dialog.controller.slots.WithCharacterId(characterId);
        // Example: with value false and op Equal, the condition is true only when WithCharacterId
        // returns null.
        bool val = s != null;

        return evaluateValue(val, exists, op);
	}
}



public class DialogConditionLocation : IDialogCondition
{
    private string locationId;
    private DialogConditionOperator op;

    public override void Read(XmlElement element)
    {        
        base.Read(element);

        op = readOperator(element);
        // The stored location comes from the attribute named locationName, not locationId.
        locationId = readString(element, "locationName");
    }

    public override bool evaluate()
    {
        return evaluateValue(BattleController.Instance.battle.LocationName, locationId, op);
    }
}

/// <summary>
/// The condition holds when the chosen slot is the controller's current target, compared by
/// reference.
/// </summary>
public class DialogConditionDeath : IDialogCondition
{
    private Slots slot;
    private Relation relation;
    private string characterId;
    private DialogConditionOperator op;
    private bool isSlot = false;

    public override void Read(XmlElement element)
    {
        base.Read(element);

		if(element.HasAttribute("slot")){
            characterId = null;
            slot = readSlot(element);
            relation = readRelation(element);
            isSlot = true;
		}else{
			slot = Slots.Slot_1;
			relation = Relation.Self;
			characterId = readString (element, "characterId", null);
			isSlot = false;
		}

        op = readOperator(element);
    }

    public override bool evaluate()
    {
        if(isSlot)
        {
            var s = dialog.controller.slots.WithRelation(relation).AtSlot(slot);
            return evaluateValue(s == dialog.controller.target, true, op);
        }
        else
        {
            BattleSlotBase slotChar = null;
            // Reads s.Entity.CharacterID with no null check on Entity and keeps the first match.
            foreach( BattleSlotBase s in dialog.controller.slots )
            {
                if(s.Entity.CharacterID == characterId)
                {
                    slotChar = s;
                    break;
                }
            }
            // If no slot matches, slotChar stays null, and Equal is then true only when the target
            // is also null.
            return evaluateValue(slotChar == dialog.controller.target, true, op);
        }
    }
}

/// <summary>
/// Compares a slot's ActiveHealth/TotalHealth against a configured percentage.
/// </summary>
public class DialogConditionHealth : IDialogCondition
{
    private Slots slot;
    private Relation relation;
    private string characterId;
    private float ratio;
    private DialogConditionOperator op;
    private bool isSlot = false;

    public override void Read(XmlElement element)
    {
        base.Read(element);

		if(element.HasAttribute("slot")){
            characterId = null;
            slot = readSlot(element);
            relation = readRelation(element);
            isSlot = true;
		}else{
			slot = Slots.Slot_1;
			relation = Relation.Self;
			characterId = readString (element, "characterId", null);
			isSlot = false;
		}

        op = readOperator(element);

        // The attribute is an integer percent: health="25" becomes 0.25 and a missing attribute
        // becomes 0.
        ratio = readInt(element, "health") / 100.0f;
    }

    public override bool evaluate()
    {
        if(isSlot)
        {
            var s = dialog.controller.slots.WithRelation(relation).AtSlot(slot);
            return s && evaluateValue(s.ActiveHealth/s.TotalHealth, ratio, op); 
        }
        else
        {
            BattleSlotBase slotChar = null;
            foreach( BattleSlotBase s in dialog.controller.slots )
            {
                if(s.Entity.CharacterID == characterId)
                {
                    slotChar = s;
                    break;
                }
            }
            // Unlike DialogConditionDeath, a missing slot makes this false before any health is
            // read.
            return (slotChar && evaluateValue(slotChar.ActiveHealth / slotChar.TotalHealth, ratio, op));
        }
    }
}

public class DialogConditionTutorial : IDialogCondition
{
	private TutorialStep step;
	private DialogConditionOperator op;

	public override void Read(XmlElement element)
	{        
		base.Read(element);

		op = readOperator(element);
		step = readTutorialStep(element, TutorialStep.NA, "step");
	}

	public override bool evaluate()
	{
		// Ordering operators follow the enum's underlying values, so Greater means a later step
		// only if the enum is declared in step order.
		return evaluateValue((int)TutorialManager.Instance.CurrentStep, (int)step, op);
	}
}

public class DialogConditionRelation : IDialogCondition
{
    private Relation relation;
    private DialogConditionOperator op;

    public override void Read(XmlElement element)
    {
        base.Read(element);

        op = readOperator(element);
        relation = readRelation(element);
    }

    public override bool evaluate()
    {
        // Compares the controller's relation with the configured one, defaulting to Self when the
        // attribute is missing.
        return evaluateValue((int)dialog.controller.relation, (int)relation, op);
    }
}

/// <summary>
/// Holds a parsed element's id, its active flag and the owning controller.
/// </summary>
public class Container
{
    public string id;
    public bool active;
    public DialogController controller;

    public virtual void Read(XmlElement element, DialogController controller)
    {
        // Stored first so that subclass overrides calling base.Read can use it.
        this.controller = controller;
        id = element.GetAttribute("id");
        // The active flag defaults to true when the attribute is absent or unparsable.
        active = Convert.toBool(element.GetAttribute("active"), true);
    }

    /// <summary>
    /// Empty hooks for subclasses to override.
    /// </summary>
    public virtual void OnEnable()
    {}

    public virtual void OnDisable()
    {}
}

/// <summary>
/// Adds nothing to Container.
/// </summary>
public class Controller : Container
{
    
}
