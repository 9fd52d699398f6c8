/*
 * Builds the battle log from BattleHandler events. Actions performed between a skill's start and
 * end events go into casterTargetsActionsDict, keyed by target, and are handed to a new log entry
 * when the skill finishes or misses. Actions outside a cast are grouped by caster in
 * effectCasterTargetsActionsDict and flushed as one Effects entry when the next turn starts. Turn
 * changes after the first add a turn marker.
 */
using UnityEngine;
using System.Collections.Generic;

using Saga;
using Saga.Common;
using Saga.Database.Entities;
using SagaBL;

public class UISkillLogPanel : MonoBehaviour 
{
	
	public UISpawner spawner;
	
	/// <summary>
	/// Holds the actions of one skill cast, per target, in arrival order; caster is null for an
	/// item use.
	/// </summary>
	public class BattleSlotActionsList : Dictionary<BattleSlotBase, List<ActionInfo>>
	{
		public BattleSlotBase caster;
		public SkillInfo skill;

		public void addActionInfo(BattleSlotBase target, Saga.Database.Entities.Action action, float power, SkillPerformFlag flag)
		{
			if(target != null)
			{
				if(!this.ContainsKey(target))
				{
					this[target] = new List<ActionInfo>();
				}
				
				ActionInfo ai = new ActionInfo();
				ai.caster = caster;
				ai.target = target;
				ai.action = action;
				ai.power = power;
				ai.flag = flag;
				// The cast requires the action's _userData to be null or an ActionCondition.
				ai.actionCondition = (ActionCondition)ai.action._userData;
				
				this[target].Add(ai);
			}
		}
		
	}
	
	public class BattleCasterTargetActionsList : Dictionary<BattleSlotBase, BattleSlotActionsList>
	{
		public BattleCasterTargetActionsList()
		{
			
		}
		
		/// <summary>
		/// Creates the per-caster list on a caster's first action. Actions with a null caster or a
		/// null target are not recorded.
		/// </summary>
		public void addActionInfo(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, float power, SkillPerformFlag flag)
		{
			if(caster != null)
			{
				if(!this.ContainsKey(caster))
				{
					BattleSlotActionsList currentBattleSlotActionsList = new BattleSlotActionsList();
					currentBattleSlotActionsList.caster = caster;
					this[caster] = currentBattleSlotActionsList; // record and continue;
				}
				
				this[caster].addActionInfo(target, action, power, flag);
			}
		}
		
		
	}

	public BattleSlotActionsList casterTargetsActionsDict;
	public BattleCasterTargetActionsList effectCasterTargetsActionsDict; 

	public UILogDetailPanel panelDescription;
	public UILogEffectsPanel panelEffects;

	public UnityEngine.UI.Image imageFade;

	public UnityEngine.UI.ScrollRect scrollRect;

	bool isInitializing = true;

	public float delta = 1.0f;

	// Use this for initialization
	void Start () 
	{
		// Each subscription made here is removed in OnDestroy, so the two lists must stay in step.
		BattleHandler.Instance.OnSkillPerformStarted += OnSkillPerformeStarted;
		
		BattleHandler.Instance.OnSkillPerformed += OnSkillPerformed;
		
		BattleHandler.Instance.OnSkillMissed += OnSkillMissed;
		
		BattleHandler.Instance.OnActionPerformed += OnActionPerformed;

		casterTargetsActionsDict = null;

		BattleHandler.Instance.OnTurnStarted += OnTurnStarted;
		BattleHandler.Instance.OnTurnEnded += OnTurnEnded;
		
		BattleHandler.Instance.OnTurnChanged += OnTurnChanged;

		// Opens an effects list before the first turn, so actions arriving before any turn event
		// are collected.
		OnTurnEnded(Relation.Hero);
	}

	void OnDestroy()
	{
		BattleHandler.Instance.OnSkillPerformStarted -= OnSkillPerformeStarted;
		
		BattleHandler.Instance.OnSkillPerformed -= OnSkillPerformed;
		
		BattleHandler.Instance.OnSkillMissed -= OnSkillMissed;
		
		BattleHandler.Instance.OnActionPerformed -= OnActionPerformed;

		BattleHandler.Instance.OnTurnStarted -= OnTurnStarted;
		BattleHandler.Instance.OnTurnEnded -= OnTurnEnded;
		
		BattleHandler.Instance.OnTurnChanged -= OnTurnChanged;
	}

	void OnActionPerformed(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power)
	{
		// A conditional action recreates the effects list if it was flushed. Other actions that
		// arrive while both lists are null are not recorded.
		if((flag & SkillPerformFlag.Conditional) != 0 && 
		   effectCasterTargetsActionsDict == null)
		{
			effectCasterTargetsActionsDict = new BattleCasterTargetActionsList();
		}

		// An open cast takes priority, so actions during a skill never reach the effects list.
		if(casterTargetsActionsDict != null)
		{
			casterTargetsActionsDict.addActionInfo(target, action, power, flag);
		}
		else if (effectCasterTargetsActionsDict != null)
		{
			effectCasterTargetsActionsDict.addActionInfo(caster, target, action, power, flag);
		}

	}

	public void OnSkillPerformeStarted(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		if(caster != null)
		{
			casterTargetsActionsDict = new BattleSlotActionsList();
			casterTargetsActionsDict.caster = caster;
			casterTargetsActionsDict.skill = skill;
		}
		else
			if(skill._userData != null)
		{
			casterTargetsActionsDict = new BattleSlotActionsList();
			casterTargetsActionsDict.caster = null;
			casterTargetsActionsDict.skill = skill;
		}

	}
	
	public void OnSkillPerformed(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		if(caster != null)
		{
			UISkillLogItem item = spawner.spawn<UISkillLogItem>(true);
			item.initWithCasterTargetAndSkill(caster, target, skill, false, casterTargetsActionsDict);
			casterTargetsActionsDict = null;
		}
		else
			{
				UISkillLogItem item = spawner.spawn<UISkillLogItem>(true);
				// A null caster is treated as an item use.
				item.initWithTargetAndItemSkill(target, skill, casterTargetsActionsDict);
			casterTargetsActionsDict = null;
		}

	}

	
	void OnSkillMissed(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		UISkillLogItem item = spawner.spawn<UISkillLogItem>(true);
		
			item.initWithCasterTargetAndSkill(caster, target, skill, true, null);
		// A missed entry gets no action list, and any actions gathered for the cast are dropped.
		casterTargetsActionsDict = null;
	}

	public void OnTurnEnded(Relation fraction)
	{
		// Starts a fresh effects list and discards one that was not flushed.
		effectCasterTargetsActionsDict = new BattleCasterTargetActionsList();

	}
	
	public void OnTurnStarted(Relation fraction)
	{
		// An empty list produces no entry. After flushing, the list stays null until the next turn
		// end or conditional action.
		if(effectCasterTargetsActionsDict != null && effectCasterTargetsActionsDict.Count > 0)
		{
			UISkillLogItem item = spawner.spawn<UISkillLogItem>(true);
			
			item.initWithEffects(effectCasterTargetsActionsDict, null);
			effectCasterTargetsActionsDict = null;
		}
	}

	void OnTurnChanged(Relation turn)
	{
		// The first turn change flushes the effects collected since Start, even an empty list,
		// instead of adding a turn marker. Later changes add the marker.
		if(isInitializing)
		{
			isInitializing = false;
			
			if(effectCasterTargetsActionsDict != null)
			{
				UISkillLogItem item = spawner.spawn<UISkillLogItem>(true);
				
				item.initWithEffects(effectCasterTargetsActionsDict, null);
				effectCasterTargetsActionsDict = null;
			}
		}
		else
		{
			UISkillLogItem item = spawner.spawn<UISkillLogItem>(true);

			item.initWithTurnChanged(turn);
		}
	}
	
	public void show()
	{
		Animator animator = GetComponent<Animator>();
		animator.SetBool("visible", true);

	}

	public void hide()
	{
		Animator animator = GetComponent<Animator>();
		animator.SetBool("visible", false);
	}

	public void toggle()
	{
		Animator animator = GetComponent<Animator>();
		// Reads the animator's current visible flag and writes back its inverse.
		bool visible = animator.GetBool("visible");
		visible = !visible;
		animator.SetBool("visible", visible);
	}

	public void showDesc(UISkillLogItem item)
	{
		item.showDesc();
	}

	public void hideDesc()
	{
		panelDescription.gameObject.SetActive(false);
		panelEffects.gameObject.SetActive(false);
		imageFade.gameObject.SetActive(false);
	}
}
