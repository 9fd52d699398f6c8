using Saga.Database;
using Saga.Database.Args;
using Saga.Database.Entities;
using 	Saga.Database.Entities.Enums;
using 	Saga.Common;

using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	/// <summary>
	/// Waits for a target for the caster read from Unit. It reports a target pick, a deselection of
	/// the unit or item, or a skip.
	/// </summary>
	[FlowgraphOutput("target", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	[FlowgraphInput("Unit", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	[FlowgraphOutput("OnSelected", AnchorType.Out)]
	[FlowgraphOutput("OnDeselected", AnchorType.Out)]
	[FlowgraphOutput("OnSkipped", AnchorType.Out)]
	[FlowgraphOutput("caster", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	[FlowgraphInput("Sync")]
	public class SelectTarget : Node
	{
		[UnityEngine.HideInInspector]
		public BattleSlotBase caster;
		public bool anyIfNone=true;

		#region Public
		public void Sync ()
		{
			start ();	
		}
		#endregion

		#region Nody
		public override void start ()
		{
			base.start ();
			caster = getInputValue ("Unit", null) as BattleSlotBase;
			// BattleHandler.Instance and BattleController.Instance must already exist when this
			// node starts.
			BattleHandler.Instance.OnTargetSelected += OnTargetSelected;
			BattleHandler.Instance.OnUnitDeselected += OnUnitDeselected;
			BattleHandler.Instance.OnItemDeselected += OnItemDeselected;
			BattleController.Instance.battlePanel.OnPushedSkip += OnPushedSkip;
			// Auto-fight picks a target at once, and skips the turn when FindSelectedTarget
			// returns none.
			if (BattleController.Instance  &&  PlayerInfo.sharedInstance.settings.autoFight)
			{
				BattleSlotBase target=BattleController.Instance.AllSlots.FindSelectedTarget (caster,anyIfNone);

                if (target)
                {
				    OnTargetSelected (caster,target);
                }
                else
                {
                    OnPushedSkip();
                }
			}
		}

		void OnItemDeselected (InventoryItemInfo item)
		{
			Debug.Log ("Item deselected: "+item.Title);
			end ();
			
			if (BattleController.Instance.battle.mode == Saga.Common.BattleMode.Multiplayer)
			{
				SimpleJSON.JSONClass d = new SimpleJSON.JSONClass();
				
				d["op"] = "id";
				d["item"] = item.itemID.ToString();

				AppWarpConnection.Instance.SendChat(d.ToString ());
			}

			SyncVia ("OnDeselected");
		}

		void OnPushedSkip ()
		{
			end ();

			if (BattleController.Instance.battle.mode == Saga.Common.BattleMode.Multiplayer)
			{
				SimpleJSON.JSONClass d = new SimpleJSON.JSONClass();
				
				d["op"] = "sk";
				
				AppWarpConnection.Instance.SendChat(d.ToString ());
			}
			
			SyncVia ("OnSkipped");
		}

		void OnUnitDeselected (BattleSlotBase unit)
		{
			end ();

			if (BattleController.Instance.battle.mode == Saga.Common.BattleMode.Multiplayer)
			{
				SimpleJSON.JSONClass d = new SimpleJSON.JSONClass();
				
				d["op"] = "cd";
				d["slot"] = unit.Slot.ToString ();
				
				AppWarpConnection.Instance.SendChat(d.ToString ());
			}

			SyncVia ("OnDeselected");
		}

		void OnTargetSelected (BattleSlotBase caster, BattleSlotBase target)
		{
			// end runs first so the outputs are set only after all handlers are detached.
			end ();
			setValue ("caster", caster); 
			setValue ("target", target); 
			
			if (BattleController.Instance.battle.mode == Saga.Common.BattleMode.Multiplayer)
			{
				SimpleJSON.JSONClass d = new SimpleJSON.JSONClass();
				
				d["op"] = "ts";
				d["slot"] = target.Slot.ToString ();
				d["relation"] = target.Relation.ToString ();
				
				AppWarpConnection.Instance.SendChat(d.ToString ());
			}

			SyncVia ("OnSelected");
		}
		public override void end ()
		{
			// Handlers are removed only when BattleController.Instance exists;
			// BattleHandler.Instance is then used directly.
			if (BattleController.Instance)
			{
				BattleController.Instance.battlePanel.OnPushedSkip -= OnPushedSkip;
				BattleHandler.Instance.OnTargetSelected -= OnTargetSelected;
				BattleHandler.Instance.OnUnitDeselected -= OnUnitDeselected;
				BattleHandler.Instance.OnItemDeselected -= OnItemDeselected;
			}

			base.end ();
		}
		#endregion
	}
}
