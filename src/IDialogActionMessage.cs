/*
 * Timed dialog message action. Read fills in the text, the speaker (a slot and relation, or else a
 * character id) and the duration from an XML element. Start and the per-frame Update then count
 * elapsed time and call End once it reaches totalTime. When wait is false, End is called at once.
 */
using UnityEngine;
using System.Xml;
using System;
using Saga.Common;
using Saga.Utils;
using Convert = Saga.Utils.Convert;

public class IDialogActionMessage : IDialogAction
{
	public string message;

    public Slots slot;
    public Relation relation;
    public string characterId;
    
	public float totalTime = 1.0f;
	public float elapsedTime = 1.0f;
    public bool wait = true;

    public override void Start()
    {
        base.Start();
        // Resets the counter so the action runs its full time. The initial 1.0 only holds until
        // Start runs.
        this.elapsedTime = 0.0f;
        if(!this.wait)
            End();
    }

    public override void Update(float dt)
    {
        base.Update(dt);
        this.elapsedTime += dt;
        // Example: with totalTime 2.0 and dt 0.5 per frame, the fourth Update reaches 2.0 and ends
        // the action.
        if(this.elapsedTime >= this.totalTime)
            End();
    }

	public override void Read(XmlElement element)
	{
		base.Read(element);

        // A literal text attribute wins over textId; with neither, message keeps its previous
        // value.
        if(element.HasAttribute("text")) 
        {
            message = element.GetAttribute("text");
        }
        else if(element.HasAttribute("textId"))
        {
			message = LocalLang.findTextWithStringId (element.GetAttribute ("textId"));
        }

        if(element.HasAttribute("relation")){
            // Enum.Parse here is case-insensitive and unguarded, so an unknown name throws out of
            // Read.
            relation = (Relation)Enum.Parse(typeof(Relation), element.GetAttribute("relation"), true);
		}
		if(element.HasAttribute("slot")){
            slot = (Slots)Enum.Parse(typeof(Slots), element.GetAttribute("slot"), true);
		}else{
			characterId = element.GetAttribute ("characterId");
		}

		// Passes 2.0 as the fallback to Convert.toFloat, replacing the field's 1.0 initializer.
		totalTime = Convert.toFloat(element.GetAttribute("time"), 2.0f);
        wait = Convert.toBool(element.GetAttribute("wait"), false);
	}
}
