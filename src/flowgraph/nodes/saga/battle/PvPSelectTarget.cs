/*
 * Waits for the remote player's target choice for the caster given on the Unit input, using the
 * same chat messages as PvPSelectCaster. "ts" selects the named unit as target and outputs caster
 * and target. "cd" deselects that unit, and "sk" skips. Each of the three ends the node first,
 * which removes the chat handler before the output fires.
 */
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Common.SkillModifiers;
using Saga.Common.Effects;
using Saga.Database.Entities;
using Saga.Database;


namespace flowgraph.nodes.saga.battle {
    [FlowgraphInput("Sync", AnchorType.Input)]
    [FlowgraphInput("Unit", AnchorType.DataInObject)]

    [FlowgraphOutput("caster", AnchorType.DataInObject)]
    [FlowgraphOutput("target", AnchorType.DataInObject)]
    [FlowgraphOutput("OnSelected", AnchorType.Output)]
    [FlowgraphOutput("OnSkipped", AnchorType.Output)]
    [FlowgraphOutput("OnDeselected", AnchorType.Output)]
    
    public class PvPSelectTarget : Node {
        [HideInInspector]
        public BattleSlotBase caster;
        public bool anyIfNone = true;

        public PvPSelectTarget() {

        }

        public void Sync()
        {
            start();
        }

        Slots getSlotWithName(string aname) {
            // Unknown or null names fall back to Slots.Zero because the exception from Enum.Parse
            // is caught.
            Slots result = Slots.Zero; try { result = (Slots)System.Enum.Parse(typeof(Slots), aname); } catch (System.Exception ex) { }
            return result;
        }
        Saga.Common.Relation getRelationWithName(string aname) {
            // Unknown names give the relation with value 0, which the lookup below treats as not
            // Enemy, so the Enemy side is searched.
            Relation result = (Relation)0; try { result = (Relation)System.Enum.Parse(typeof(Relation), aname); } catch (System.Exception ex) { }
            return result;
        }
		public override void start()
		{
			base.start();
            // Read once at start; every "ts" message pairs its target with this caster.
            this.caster = getInputValue("Unit", null) as BattleSlotBase;
            AppWarpConnection.Instance.OnChatReceiver += Instance_OnChatReceiver;
            
        }

        void Instance_OnChatReceiver(string message, string sender)
        {
            Debug.LogFormat("[PVP SELECT TARGET] On Chat Received {0}", message);
            SimpleJSON.JSONNode d = SimpleJSON.JSON.Parse(message);
            Relation relation = getRelationWithName(d["relation"].Value) == Relation.Enemy ? Relation.Player : Relation.Enemy; // the sender's sides are ours reversed ("cd": its own unit)
            BattleSlotBase unit = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(getSlotWithName(d["slot"].Value));
            // "ts" passes the stored caster field, and the parameter of OnTargetSelected takes its
            // place inside that method.
            if (d["op"].Value == "ts") {
                OnTargetSelected(caster, unit);
            } else if (d["op"].Value == "cd") {
                OnUnitDeselected(unit);
            } else if (d["op"].Value == "sk") {
                OnPushedSkip();
            }
        }
        void OnItemDeselected(InventoryItemInfo item) {
            GameConsole.Log("Item deselected: " + item.Title);
            this.end();
            SyncVia("OnDeselected");
        }

        void OnPushedSkip()
        {
            this.end();
            SyncVia("OnSkipped");
        }

        void OnUnitDeselected(BattleSlotBase unit) {
            Debug.Log ("Unit deselected: " + unit.Title);
            BattleController.Instance.DeselectCaster(unit);

            this.end();
            SyncVia("OnDeselected");
        }
        
        //FIRES WHEN TARGET/CASTER ARE SELECTED
        void OnTargetSelected(BattleSlotBase caster, BattleSlotBase target) {
            Debug.Log("Target selected: " + target.Title);
            BattleController.Instance.SelectTarget(target);
            
            this.end();
            setValue("caster", caster);
            setValue("target", target);
            SyncVia("OnSelected"); //continue the battle!
        }


        public override void end()
        {
            AppWarpConnection.Instance.OnChatReceiver -= Instance_OnChatReceiver;
            base.end();
        }
    }
}
