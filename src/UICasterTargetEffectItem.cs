/*
 * Shows one caster-to-target entry in the effects log: an optional caster icon, the target, and
 * one text line per action. Labels for special effects come from an else-if chain, so every action
 * still reaches the conditional check at the end, which can append the trigger that fired it. init
 * only spawns lines and never clears them, so calling it again adds to the existing ones.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using Saga;
using Saga.Database;
using Saga.Database.Entities;

public class UICasterTargetEffectItem : MonoBehaviour 
{
	public Image imageSkillType;
	
	public UILogUnitItem unitCaster;
	public UILogUnitActionsItem unitTarget;

	public UISpawner spawnerActions;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void init(BattleSlotBase caster, BattleSlotBase target, List<ActionInfo> actions, bool showCaster)
	{
		// When showCaster is false, both the caster icon and the skill-type image are hidden.
		if(showCaster)
		{
			unitCaster.gameObject.SetActive(true);

			imageSkillType.gameObject.SetActive(true);

			unitCaster.setUnit(caster);
		}
		else
		{
			unitCaster.gameObject.SetActive(false);
			
			imageSkillType.gameObject.SetActive(false);
		}

		unitTarget.setUnit(target);

		foreach (var action in actions) 
		{
			Text text = spawnerActions.spawn<Text>(true);
			
			// Freeze and Stun show their stats. The other special effects show a fixed label and
			// never reach the flag or power handling.
			if(action.action.Effect == SkillEffects.Freeze)
			{
				text.text = string.Format("Freeze {0}", action.action.Stats);
			}
			else if(action.action.Effect == SkillEffects.Stun)
			{
				text.text = string.Format("Stun {0}", action.action.Stats);
			}
			else if(action.action.Effect == SkillEffects.BackTransition)
			{
				text.text = string.Format("Move back"); 
			}
			else if(action.action.Effect == SkillEffects.FrontTransition)
			{
				text.text = string.Format("Move forward"); 
			}
			else if(action.action.Effect == SkillEffects.SideTransition)
			{
				text.text = string.Format("Move to side"); 
			}
			else if(action.action.Effect == SkillEffects.TargetSideTransition)
			{
				text.text = string.Format("Move to target side"); 
			}
			else if(action.action.Effect == SkillEffects.Resurrect)
			{
				text.text = string.Format("Resurect"); 
			}
			else if(action.action.Effect == SkillEffects.Root)
			{
				text.text = string.Format("Root"); 
			}
			else if(action.action.Effect == SkillEffects.Summon)
			{
				text.text = string.Format("Summon"); 
			}
			else if(action.action.Effect == SkillEffects.Remove)
			{
				text.text = string.Format("Remove"); 
			}
			else if(action.action.Effect == SkillEffects.Reflection)
			{
				text.text = string.Format("Reflect"); 
			}
			else
			{
				string altText = string.Empty;
				
				// Killed marks the target dead on its own. The text flags overwrite one another in
				// order, so resisted wins when several are set.
				if((action.flag & SkillPerformFlag.Killed) == SkillPerformFlag.Killed)
				{
					unitTarget.setDead();
				}
				if((action.flag & SkillPerformFlag.Critical) == SkillPerformFlag.Critical)
				{
					altText = "critical";
				}
				if((action.flag & SkillPerformFlag.Blocked) == SkillPerformFlag.Blocked)
				{
					altText = "blocked";
				}
				if((action.flag & SkillPerformFlag.Evaded) == SkillPerformFlag.Evaded)
				{
					altText = "evaded";
				}
				if((action.flag & SkillPerformFlag.NotProcced) == SkillPerformFlag.NotProcced)
				{
					altText = "not procced";
				}
				if((action.flag & SkillPerformFlag.Resisted) == SkillPerformFlag.Resisted)
				{
					altText = "resisted";
				}
				
				// Rounding falls back to the raw power when it would hide a nonzero value. For
				// example, 0.4 rounds to 0 and is shown as 0.4, 7.8 is shown as 8 in green, and
				// -2.6 as -3 in red.
				float pwr = Mathf.RoundToInt(action.power);
				
				if(pwr == 0) pwr = action.power;
				
				// Zero power leaves the number and its colour out entirely.
				if(pwr == 0)
				{
					text.text = string.Format("{0} {1} {2}",
					                          action.action.Effect,
					                          action.action.Stats, 
					                          altText
					                          );
				}
				else
				{
					if(pwr > 0)
					{
						text.text = string.Format("<color=green>{0}</color> {1} {2} {3}", 
						                          pwr, 
						                          action.action.Effect, 
						                          action.action.Stats, 
						                          altText
						                          );
					}
					else
					{
						text.text = string.Format("<color=red>{0}</color> {1} {2} {3}", 
						                          pwr, 
						                          action.action.Effect, 
						                          action.action.Stats, 
						                          altText
						                          );
						
					}
				}
			}

			// This applies after every branch above, special effects included. The trigger is read
			// from the action's _userData and is skipped when that is not an ActionCondition.
			if((action.flag & SkillPerformFlag.Conditional) == SkillPerformFlag.Conditional)
			{
				var cond = action.action._userData as ActionCondition;

				if(cond != null)
				{
					text.text += "[" + cond.trigger.ToString() + "]";
				}
			}

		}

	}

}
