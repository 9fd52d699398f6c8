/*
 * Fills one skill-log row: the caster (or, with no caster, the used item's icon) plus one spawned
 * target entry per target, each listing a text line per recorded action. The data comes from
 * UISkillLogPanel.BattleSlotActionsList, keyed by target, and init rebuilds the row each time it
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

using Saga;
using Saga.Database;
using Saga.Database.Entities;

public class UICasterTargetActionsItem : MonoBehaviour 
{
	public Image imageSkillType;
	public UILogUnitItem unitCaster;
	public UISpawner spawnerTargets;
	UISkillLogPanel.BattleSlotActionsList actions;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	
	public void init(UISkillLogPanel.BattleSlotActionsList list)
	{
		actions = list;
		
		// Clearing first lets the same row be initialised again without stacking old target
		// entries.
		spawnerTargets.clear();

		if(list.caster != null)
		{
			unitCaster.setUnit(list.caster);
		}
		else
		{
			// With no caster, the skill is expected to carry its InventoryItemInfo in _userData.
			// setItem leaves the icon unchanged if the cast yields null.
			unitCaster.setItem(list.skill._userData as InventoryItemInfo);
		}

		foreach (var item in list) 
		{
			var targetItem = spawnerTargets.spawn<UILogUnitActionsItem>(true);
			
			targetItem.setUnit(item.Key);

			foreach (var action in item.Value) 
			{
				Text text = targetItem.spawnerActions.spawn<Text>(true);
				
				// Movement and status effects get a fixed label and use continue to skip the flag
				// and power handling below.
				if(action.action.Effect == SkillEffects.Freeze)
				{
					text.text = string.Format("Freeze {0}", action.action.Stats);
					continue;
				}

				if(action.action.Effect == SkillEffects.BackTransition)
				{
					text.text = string.Format("Move back"); 
					continue;
				}
				
				if(action.action.Effect == SkillEffects.FrontTransition)
				{
					text.text = string.Format("Move forward"); 
					continue;
				}

				if(action.action.Effect == SkillEffects.SideTransition)
				{
					text.text = string.Format("Move to side"); 
					continue;
				}

				if(action.action.Effect == SkillEffects.TargetSideTransition)
				{
					text.text = string.Format("Move to target side"); 
					continue;
				}

				if(action.action.Effect == SkillEffects.Resurrect)
				{
					text.text = string.Format("Resurect"); 
					continue;
				}
				
				if(action.action.Effect == SkillEffects.Root)
				{
					text.text = string.Format("Root"); 
					continue;
				}

				if(action.action.Effect == SkillEffects.Summon)
				{
					text.text = string.Format("Summon"); 
					continue;
				}

				if(action.action.Effect == SkillEffects.Remove)
				{
					text.text = string.Format("Remove"); 
					continue;
				}

				if(action.action.Effect == SkillEffects.Reflection)
				{
					text.text = string.Format("Reflect"); 
					continue;
				}
				
				string altText = string.Empty;
				
				// Only actions that fall through to here have their flags read. Killed is
				// independent and calls setDead. For the text, each later match overwrites
				// altText, so resisted beats not procced, evaded, blocked and critical when
				// several are set.
				if((action.flag & SkillPerformFlag.Killed) == SkillPerformFlag.Killed)
				{
					targetItem.setDead();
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
				
				
				// Power is rounded for display, but it falls back to the raw value when rounding
				// gives zero, so small amounts still show. For example, 12.6 shows 13, 0.3 shows
				// 0.3 and -4.2 shows -4.
				float pwr = Mathf.RoundToInt(action.power);
				
				if(pwr == 0) pwr = action.power;
				
				// Zero power prints only effect, stats and flag text. Positive power is wrapped in
				// a green rich-text colour tag and negative power in red.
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

		}

	}

}
