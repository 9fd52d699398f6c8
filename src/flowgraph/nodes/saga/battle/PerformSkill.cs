/*
 * Runs one skill or item for the battle flowgraph and holds the node open until BattleHandler
 * raises OnSkillPerformed. When a caster unit is supplied, the unit performs the skill itself, and
 * this node only forwards BattleHandler's start events to its outputs. With no caster, the skill
 * is treated as an item. The main action is applied at once, the other actions are applied after a
 * delay, and then callSkillPerformed is invoked. update drives these item stages through _state
 * and a timer, so the item path needs update calls to advance. end removes the three BattleHandler
 * subscriptions that start adds.
 */
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Common.SkillModifiers;
using Saga.Common.Effects;
using Saga.Database.Entities;
using System.Collections.Generic;
using Action = Saga.Database.Entities.Action;
using SimpleJSON;


namespace flowgraph.nodes.saga.battle {
    [FlowgraphInput("Sync", AnchorType.Input)]
    [FlowgraphInput("caster", AnchorType.DataInObject)]
    [FlowgraphInput("target", AnchorType.DataInObject)]
    [FlowgraphInput("skill", AnchorType.DataInObject)]

    [FlowgraphOutput("OnSkillPerformed", AnchorType.Output)]
    [FlowgraphOutput("OnPrePerformMainStarted", AnchorType.Output)]
    [FlowgraphOutput("OnPerformMainStarted", AnchorType.Output)]
    [FlowgraphOutput("OnPerformAOEStarted", AnchorType.Output)]
    
    public class PerformSkill : Node {
        /// <summary>
        /// The stage the item path runs next once _timerActual reaches _timerTotal; None means
        /// update does nothing even while the item flag is set.
        /// </summary>
        enum PerfomItemState {
            None,
            OnPerformItemAOEStarted,
            OnPerformItemSkillEnded
        }

        BattleSlotBase caster = null;
        BattleSlotBase target = null;
        SkillInfo skill = null; 
        public bool anyIfNone = true;

        BattleSlotBase _savedMainTarget = null;
        SkillInfo _savedSkill = null;
        /// <summary>
        /// Maps every action of the item to the slots it hits; it is filled by
        /// FindAffectedTargetsForAnItem and read in both item stages.
        /// </summary>
        Dictionary<Action, BattleSlots> _savedActions = null;
        bool _isPerformingItemSkill = false;
        /// <summary>
        /// The number of seconds update waits before running the current stage; 0.01 is the floor
        /// used when no apply call has given a longer wait.
        /// </summary>
        float _timerTotal;
        float _timerActual;
        PerfomItemState _state = PerfomItemState.None;

        public PerformSkill() {

        }

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();

            // Cleared first so that a restart on the caster path never keeps ticking a timer left
            // over from an earlier item run.
            _isPerformingItemSkill = false;
            caster = getInputValue("caster", null) as BattleSlotBase;
            target = getInputValue("target", null) as BattleSlotBase;
            skill = getInputValue("skill", null) as SkillInfo;
            // Subscribed on both paths, so the caster path and the item path both finish when the
            // OnSkillPerformed event arrives.
            BattleHandler.Instance.OnSkillPerformed += OnSkillPerformed;
            BattleHandler.Instance.OnSkillPerformStarted += OnSkillPerformStarted;
            BattleHandler.Instance.OnMainActionStarted += OnMainActionStarted;

            GameConsole.Log("PERFORM SKILL:");
            if (caster)
            {
                BattleSlots affectedTargets = BattleController.Instance.AllSlots.FindAffectedTargets(caster, target, anyIfNone);

                GameConsole.LogFormat("POSSIBLE TARGETS: [{0}]", affectedTargets.ToString());
                caster.performSkill(skill, affectedTargets, target); 
            } else
            {
                Dictionary<Saga.Database.Entities.Action, BattleSlots> actions;
                BattleSlots affectedTargets = BattleController.Instance.AllSlots.FindAffectedTargetsForAnItem( skill, target, out actions);

                // Whether this returns true or false, start ends here; on false, the item path
                // still finishes later through the ending stage.
                if (performItemSkill(skill, affectedTargets, target, actions))
                {
                    return;
                }
            }
            
        }

        /// <summary>
        /// Applies the item's main action right away and schedules the next stage. It returns false
        /// when the skill has no main action, and then only the ending stage is queued. Example:
        /// with no main action, _timerTotal stays 0.01, so at 60 fps the first update (dt about
        /// 0.0167) already runs OnPerformItemSkillEnded.
        /// </summary>
        bool performItemSkill(SkillInfo skillInfo, BattleSlots targets, BattleSlotBase selected, Dictionary<Action, BattleSlots> actions)
        {
            _savedMainTarget = selected;
            _savedSkill = skillInfo;
            _savedActions = actions;
            _isPerformingItemSkill = true;
            _state = PerfomItemState.None;
            _timerTotal = 0.01f;
            // Changes the SkillInfo object in place to carry the selected item's name, description
            // and icon, so anyone holding that object sees the item's details from now on.
            if (BattleController.Instance.SelectedItem != null)
            {
                skillInfo.Name = BattleController.Instance.SelectedItem.name;
                skillInfo.Description = BattleController.Instance.SelectedItem.description;
                skillInfo.Icon = BattleController.Instance.SelectedItem.icon;
            }
    
			Action action = _savedSkill.mainAction;
			if (action != null)
			{
                action.importActionDerivedData(skillInfo);
                BattleHandler.Instance.callSkillPerformStarted(null, _savedMainTarget, _savedSkill);
                BattleHandler.Instance.callMainActionStarted(null, _savedMainTarget, _savedSkill, action);
                if (BattleController.Instance)
                {
                    // selected must be non-null here because its center position is read for the
                    // trail.
                    BattleController.Instance.SpawnTrail(_savedMainTarget, _savedSkill.mainAction.trail, selected.center.position );
                }

				ApplyActionInfo applyInfo = new ApplyActionInfo();
                applyInfo.action = action;
                applyInfo.caster = null;
                // The Dictionary indexer throws KeyNotFoundException if actions has no entry for
                // the main action, so the target search must have listed it.
                applyInfo.targets = _savedActions[action];
                applyInfo.isMainAction = false;
                applyInfo.applyConditions = false;
                applyInfo.casterLevel = BattleController.Instance.battle.PlayerLevel;
                applyInfo.characters = BattleController.Instance.AllSlots;
                applyInfo.previous = new BattleSlots();
                applyInfo.skill = skillInfo;
                // The returned value becomes the wait in seconds before the AOE stage; update
                // compares it against the accumulated dt.
                _timerTotal = BattleSlotBase.applyActionForTargets(applyInfo);

                if (applyInfo.effects != null)
                {
                    foreach (Effect effect in applyInfo.effects)
                    {
                        if (effect.action.AsPersistentAction != null)
                        {
                            // Lasting effects from the main action are labelled with the item's
                            // icon, name and description copied in above.
                            effect.action.AsPersistentAction.PersistentIcon = skillInfo.Icon;
                            effect.action.AsPersistentAction.PersistentTitleId = skillInfo.Name;
                            effect.action.AsPersistentAction.PersistentDescriptionId = skillInfo.Description;
                        }
                    }
                }

                // The timer restarts at zero, so the AOE stage runs once the wait from the main
                // action has passed.
                _state = PerfomItemState.OnPerformItemAOEStarted;
                _timerActual = 0;
                return true;
			}

            _state = PerfomItemState.OnPerformItemSkillEnded;
            _timerActual = 0;
            
            return false;
        }

        /// <summary>
        /// Applies every action except the main one to its own targets and then queues the ending
        /// stage. The wait becomes the longest of 0.01 and each apply result. Example: results of
        /// 0.4 and 0.7 give a 0.7 second wait before OnPerformItemSkillEnded.
        /// </summary>
        void OnPerformItemAOEStarted()
        {
            _timerTotal = 0.01f;
            Action mainAction = _savedSkill.mainAction;

            foreach (Saga.Database.Entities.Action action in _savedActions.Keys)
            {
                if (action != mainAction) //just to double-check that we are not performing it twice
                {
                    action.importActionDerivedData(_savedSkill);

                    BattleSlots targets = _savedActions[action];

                    ApplyActionInfo aoeApplyInfo = new ApplyActionInfo();
                    aoeApplyInfo.action = action;
                    aoeApplyInfo.caster = null;
                    aoeApplyInfo.targets = targets;
                    aoeApplyInfo.isMainAction = false;
                    aoeApplyInfo.applyConditions = false;
                    aoeApplyInfo.casterLevel = BattleController.Instance.battle.PlayerLevel;
                    aoeApplyInfo.characters = BattleController.Instance.AllSlots;
                    aoeApplyInfo.previous = new BattleSlots();
                    aoeApplyInfo.skill = _savedSkill;

                    _timerTotal = Mathf.Max(BattleSlotBase.applyActionForTargets(aoeApplyInfo), _timerTotal);

                    if (aoeApplyInfo.effects != null)
                    {
                        foreach (Effect effect in aoeApplyInfo.effects)
                        {
                            if (effect.action.AsPersistentAction != null)
                            {
                                // Unlike the main action, lasting AOE effects keep each action's
                                // own icon and text rather than the item's.
                                effect.action.AsPersistentAction.PersistentIcon = effect.action.getBigIcon();
                                effect.action.AsPersistentAction.PersistentTitleId = effect.action.getTitleId();
                                effect.action.AsPersistentAction.PersistentDescriptionId = effect.action.getDescriptionId();
                            }
                        }
                    }
                }
            }

            _state = PerfomItemState.OnPerformItemSkillEnded;
            _timerActual = 0;
        }

        /// <summary>
        /// Clears the item flag before raising the performed call, so update stops driving stages;
        /// the node itself ends only through OnSkillPerformed.
        /// </summary>
        void OnPerformItemSkillEnded()
        {
            _isPerformingItemSkill = false;
            _state = PerfomItemState.None;
            BattleHandler.Instance.callSkillPerformed(null, _savedMainTarget, _savedSkill);
        }

        /// <summary>
        /// Fires for any main action that BattleHandler announces, not only this node's skill.
        /// </summary>
        void OnMainActionStarted(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Action action)
        {
            base.SyncVia("OnPerformMainStarted"); //starting
        }

        void OnSkillPerformStarted(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
        {
            base.SyncVia("OnPrePerformMainStarted");
        }

        void OnSkillPerformed(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
        {
            // end runs before SyncVia so the BattleHandler handlers are already removed when
            // downstream nodes start and possibly raise skill events of their own.
            this.end();
            base.SyncVia("OnSkillPerformed");
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning && _isPerformingItemSkill)
            {
                _timerActual += dt;
                // Only one stage runs per crossing of the timer; the stage method then sets the
                // next state and the new wait.
                if (_timerActual >= _timerTotal)
                {
                    _timerActual = 0;
                    if (_state == PerfomItemState.OnPerformItemAOEStarted)
                    {
                        this.OnPerformItemAOEStarted();
                    }
                    else if (_state == PerfomItemState.OnPerformItemSkillEnded)
                    {
                        this.OnPerformItemSkillEnded();
                    }
                    
                }
            }

        }

        public override void end()
        {
            BattleHandler.Instance.OnSkillPerformed -= OnSkillPerformed;
            BattleHandler.Instance.OnSkillPerformStarted -= OnSkillPerformStarted;
            BattleHandler.Instance.OnMainActionStarted -= OnMainActionStarted;
            base.end();
        }

    }
}
