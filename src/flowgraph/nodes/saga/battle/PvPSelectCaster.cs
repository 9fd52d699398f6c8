/*
 * Waits for the remote player to pick a caster and turns their chat messages into local battle
 * actions. Each message names a slot, which is looked up among the local Enemy units. "cs" selects
 * that unit, "cd" deselects it and "sk" skips. Selecting marks the possible targets and any
 * area-of-effect targets. It then ends the node and outputs the caster and its active skill.
 * Deselecting leaves the node running for a new pick. The item and auto-fight helpers follow the
 * same end-then-output order.
 */
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Common.SkillModifiers;
using Saga.Common.Effects;
using Saga.Database.Entities;
using System.Collections.Generic;
using Action = Saga.Database.Entities.Action;


namespace flowgraph.nodes.saga.battle {
    [FlowgraphInput("Sync", AnchorType.Input)]

    [FlowgraphOutput("OnSelected", AnchorType.Output)]
    [FlowgraphOutput("OnSkipped", AnchorType.Output)]
    [FlowgraphOutput("caster", AnchorType.DataInObject)]
    [FlowgraphOutput("skill", AnchorType.DataInObject)] //NOTE: USED FOR ITEMS TOO
    
    public class PvPSelectCaster : Node {
        public bool anyIfNone = true;

        public PvPSelectCaster() {

        }

        public void Sync()
        {
            start();
        }

		public override void start()
		{
			base.start();
            AppWarpConnection.Instance.OnChatReceiver += Instance_OnChatReceiver;
		}

        Slots getSlotWithName(string aname) {
            // Enum.Parse throws on a null or unknown name, and the catch turns that into
            // Slots.Zero; example: "BackSideMonster" gives that slot, and "abc" gives Zero.
            Slots result = Slots.Zero; try { result = (Slots)System.Enum.Parse(typeof(Slots), aname); } catch (System.Exception ex) { }
            return result;
        }
        Saga.Common.Relation getRelationWithName(string aname) {
            Relation result = (Relation)0; try { result = (Relation)System.Enum.Parse(typeof(Relation), aname); } catch (System.Exception ex) { }
            return result;
        }

        void Instance_OnChatReceiver(string message, string sender)
        {
            Debug.LogFormat("[PVP SELECT CASTER] On Chat Received {0}", message);
            SimpleJSON.JSONNode d = SimpleJSON.JSON.Parse(message);
            // The slot is looked up before the op is checked, so even "sk" messages trigger a
            // lookup; units are taken from the Enemy side because the sender's own units are the
            // Enemy side locally.
            BattleSlotBase unit = BattleController.Instance.AllSlots.WithRelation(Relation.Enemy).AtSlot(getSlotWithName(d["slot"].Value));
            if (d["op"].Value == "cs") {
                OnCasterSelected(unit);
            } else if (d["op"].Value == "cd") {
                OnCasterDeselected(unit);
            } else if (d["op"].Value == "sk") {
                OnPushedSkip();
            }
        }

        public override void end()
        {
            AppWarpConnection.Instance.OnChatReceiver -= Instance_OnChatReceiver;
            base.end();
        }

		/// <summary>
		/// Acts only when autoFight or autoSkip is on. If a Player caster is found and autoFight is
		/// on, that caster is selected. If no caster is found, the turn is skipped under either
		/// setting. Example: with only autoSkip on and a caster available, nothing happens.
		/// </summary>
		void checkAutoFightAndSkip()
		{
			if (PlayerInfo.sharedInstance.settings.autoFight || PlayerInfo.sharedInstance.settings.autoSkip)
            {
                BattleSlotBase autoCaster = BattleController.Instance.AllSlots.FindCaster( Relation.Player, anyIfNone);
                // found one valid slot
                if (autoCaster) 
                {
                    if (PlayerInfo.sharedInstance.settings.autoFight)
                    {
                        this.OnCasterSelected(autoCaster);
                        return;
                    }
                } else {
                    // no more attackers, but autoskip on
                    if (PlayerInfo.sharedInstance.settings.autoSkip)
                    {
                        this.OnPushedSkip();
                        return;
                    } else
                    { // no more attackers, but autofight on
                        // not attacking, just passing.. this is the same as finished!
                        if (PlayerInfo.sharedInstance.settings.autoFight)
                        {
                            this.OnPushedSkip();
                            return;
                        }
                    }
                }
            }
		}

        void OnPushedAuto(bool autofight)
        {
            if (autofight) 
            {
                // executes when angel/demon is in autofight..
                this.checkAutoFightAndSkip();
                return;
            }
        }
        
		void OnPushedSkip()
		{
			this.end();
			SyncVia("OnSkipped");
		}

        /// <summary>
        /// Marks every slot the item can reach as Vulnerable, or Dead if its unit is dead, then
        /// ends with a null caster and the item's skill. With no reachable slot it only logs a
        /// warning, and the node stays running.
        /// </summary>
        void OnItemSelected(InventoryItemInfo item) {
            Debug.Log(item.ToString());
            BattleController.Instance.resetUI();
            SkillInfo skillInfo = item.skillInfo;
            // The item is stored on the skill's _userData, so later steps can get back to the
            // inventory entry.
            skillInfo._userData = item;

            Dictionary<Action, BattleSlots> actions = null;
            BattleSlots allSlots = BattleController.Instance.AllSlots;

            BattleSlots targetsPossible = allSlots.FindPossibleTargetsForAnItem( skillInfo, out actions );
            if (targetsPossible.Count > 0) {
                foreach (BattleSlotBase slot in allSlots) {
                    if (targetsPossible.Contains(slot)) {
                        if (slot.Alive)
                        {
                            slot.setState(BattleSlotStates.Vulnerable, new ActionDescriptor( skillInfo, null, slot ));
                        } else {
                            slot.setState(BattleSlotStates.Dead, new ActionDescriptor(skillInfo, null, slot));
                        }
                    }
                }
                
                this.end();
                setValue("caster", null);
                setValue("skill", skillInfo);
                SyncVia("OnSelected");
            } else
            {
                Debug.LogWarning("Nothing to select!\n" + skillInfo.mainAction.ToString());
            }
        }

        /// <summary>
        /// caster must be non-null because its Title is read first. Only Enemy units get past the
        /// UI reset; for any other unit, the node keeps waiting.
        /// </summary>
        void OnCasterSelected(BattleSlotBase caster) {
            Debug.Log("On caster selected! " + caster.Title);
            BattleController.Instance.SelectCaster(caster);
            BattleController.Instance.resetUI();

            if (caster.Relation == Relation.Enemy) {
                BattleSlots allSlots = BattleController.Instance.AllSlots;
                BattleSlots targetsPossible = allSlots.FindPossibleTargets(caster, anyIfNone);
                
                // lets find the slots that are possible..
                foreach (BattleSlotBase slot in allSlots) {
                    if (targetsPossible.Contains(slot)) {
                        if (slot.Alive) {
                            // The caster itself gets only its Action set, with no Vulnerable
                            // state, even when it is a valid target of its own skill.
                            if (slot != caster) {
                                slot.setState(BattleSlotStates.Vulnerable, new ActionDescriptor(caster.ActiveSkill, caster, slot));
                            } else
                            {
                                slot.Action = new ActionDescriptor(caster.ActiveSkill, caster, slot);
                            }
                        } else {
                            slot.setState(BattleSlotStates.Dead, new ActionDescriptor(caster.ActiveSkill, caster, slot));
                        }
                    }
                }

                // An area-of-effect bit on the main action's target flags also highlights every
                // slot the area covers.
                if ((caster.ActiveSkill.mainAction.Target & SlotFlags.AreaOfEffect) !=0) {
                    BattleSlots aoe = allSlots.WithTarget(caster, caster.ActiveSkill.mainAction, caster.ActiveSkill.mainAction.Target );
                    foreach(BattleSlotBase slot in allSlots) {
                        if (aoe.Contains(slot)) {
                            slot.setAsAOETarget(true);
                        }
                    }
                }

                // end runs before the outputs are set, so the chat handler is removed before
                // downstream nodes run.
                this.end();
                setValue("caster", caster);
                setValue("skill", caster.ActiveSkill);
                SyncVia("OnSelected");
            }
        }

        /// <summary>
        /// Clears the selection and UI but does not end the node, so a following "cs" message can
        /// still pick a caster.
        /// </summary>
        void OnCasterDeselected(BattleSlotBase caster) {
            BattleController.Instance.DeselectCaster(caster);
            Debug.Log("On caster deselected! " + caster.Title );
            BattleController.Instance.SelectedSlot = null;
            BattleController.Instance.resetUI();
        }
    }
}
