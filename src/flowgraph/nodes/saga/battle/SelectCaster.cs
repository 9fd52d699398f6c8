/*
 * Battle flow-graph node that waits for the player to choose an acting unit or an inventory item.
 * Sync enters through start, which hooks BattleHandler's selection and slot-swap events and the
 * battle panel's skip and auto buttons, then applies the auto-fight and auto-skip settings at
 * once. A valid allied caster or a usable item highlights targets, writes the caster and skill
 * values and leaves through OnSelected, while skip leaves through OnSkipped. Every exit calls end
 * first, which unhooks all the handlers that start attached, and in multiplayer mode each event is
 * also sent as a JSON chat message.
 */
using Saga.Database;
using Saga.Database.Args;
using Saga.Database.Entities;
using Saga.Database.Entities.Enums;
using 	Saga.Common;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphOutput("caster", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	[FlowgraphInput("Sync")]
	[FlowgraphOutput("skill", AnchorType.In | AnchorType.Out | AnchorType.Value)]
	[FlowgraphOutput("OnSelected", AnchorType.Out)]
	[FlowgraphOutput("OnSkipped", AnchorType.Out)]
	public class SelectCaster : Node
	{
		#region Fields
		/// <summary>
		/// Passed unchanged to FindCaster and FindPossibleTargets; this class reads it nowhere
		/// else.
		/// </summary>
		public bool anyIfNone=true;
		#endregion

		#region Public
		public void Sync ()
		{
			start ();	
		}

		/// <summary>
		/// With neither setting on, nothing happens. If a caster is found, only autoFight acts, by
		/// selecting it, so autoSkip alone leaves the node waiting. If no caster is found, either
		/// setting skips the turn.
		/// </summary>
		private void checkAutoFightAndSkip()
		{
			if (PlayerInfo.sharedInstance.settings.autoFight || PlayerInfo.sharedInstance.settings.autoSkip)
			{
				BattleSlotBase autoCaster=BattleController.Instance.AllSlots.FindCaster(Saga.Common.Relation.Allies,anyIfNone);
				if (autoCaster)
				{
					if (PlayerInfo.sharedInstance.settings.autoFight)
					{
						OnCasterSelected (autoCaster);
					}
				}
				else
				if (PlayerInfo.sharedInstance.settings.autoSkip)
				{
					OnPushedSkip ();
				}
				else
				if (PlayerInfo.sharedInstance.settings.autoFight)
				{
					OnPushedSkip ();					
				}
				
			}
		}
		#endregion

		#region Nody
		/// <summary>
		/// Handlers are attached before the auto check because an automatic selection or skip calls
		/// end. If the check ran first, end would detach nothing, and the subscriptions that
		/// followed would leave the node listening after it had already exited.
		/// </summary>
		public override void start ()
		{
			base.start();

            if (BattleHandler.Instance != null)
            {
                BattleHandler.Instance.OnUnitSelected += OnCasterSelected;
                BattleHandler.Instance.OnUnitDeselected += OnCasterDeselected;
                BattleHandler.Instance.OnItemSelected += OnItemSelected;
                BattleHandler.Instance.OnUnitSlotChanged += Instance_OnUnitSlotChanged;
            }
			
			if (BattleController.Instance != null)
			{
				BattleController.Instance.battlePanel.OnPushedSkip += OnPushedSkip;
				BattleController.Instance.battlePanel.OnPushedAuto += OnPushedAuto;
			}
			


			checkAutoFightAndSkip();
		}

		/// <summary>
		/// Sends only in multiplayer mode: the unit's ID, its slot name and its relation. The node
		/// stays active.
		/// </summary>
		void Instance_OnUnitSlotChanged (BattleSlotBase unit, Slots slot)
		{
			if (BattleController.Instance.battle.mode == Saga.Common.BattleMode.Multiplayer)
			{
				
				SimpleJSON.JSONClass d = new SimpleJSON.JSONClass();
				
				d["op"] = "swap";
				d["from"] = unit.AsUnit.Unit.UnitID;
				d["to"] = unit.Slot.ToString();
				d["rel"] = unit.Relation.ToString();
				

				AppWarpConnection.Instance.SendChat(d.ToString ());
			}
		}
		

		void OnPushedAuto (bool autofight)
		{
			if (autofight)
				checkAutoFightAndSkip ();
		}
		
		/// <summary>
		/// Detaches first so that further presses or selections cannot fire this node again while
		/// the OnSkipped branch runs.
		/// </summary>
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

		/// <summary>
		/// Each handler added in start is removed here under the same null checks, before the base
		/// class finishes ending the node.
		/// </summary>
		public override void end ()
		{
            if (BattleHandler.Instance != null)
            {
			    BattleHandler.Instance.OnItemSelected      -= OnItemSelected;
                BattleHandler.Instance.OnUnitSelected      -= OnCasterSelected;
                BattleHandler.Instance.OnUnitDeselected    -= OnCasterDeselected;
                BattleHandler.Instance.OnUnitSlotChanged   -= Instance_OnUnitSlotChanged;
            }

			if (BattleController.Instance != null)
			{
				BattleController.Instance.battlePanel.OnPushedSkip -= OnPushedSkip;
				BattleController.Instance.battlePanel.OnPushedAuto -= OnPushedAuto;
			}

			base.end ();
		}

		void OnItemSelected (InventoryItemInfo item)
		{			
			Debug.Log (item.ToString());
			
			BattleController.Instance.resetUI ();

			SkillInfo skill = item.skillInfo;
			// Attaching the item to its skill lets later nodes that receive only the skill value
			// reach the item.
			skill._userData = item;
			

			BattleSlots allSlots = BattleController.Instance.AllSlots;
			Dictionary<Saga.Database.Entities.Action,BattleSlots> targetsDescription=null;
			
			BattleSlots targets = allSlots.FindPossibleTargetsForAnItem (skill,out targetsDescription);

			// With no possible target, only a warning is logged and the node stays subscribed, so
			// the player can choose again.
			if (targets.Count > 0)
			{			
				foreach (var slot in allSlots)
				{
					if (targets.Contains (slot))
					{
						if (slot.Alive)
							slot.setState (BattleSlotStates.Target, new ActionDescriptor(skill,null,slot));
						else
							slot.setState (BattleSlotStates.DeadTarget, new ActionDescriptor(skill,null,slot));
					}
				}
				
				end ();


				
				// An item has no casting unit, so caster is cleared to null and skill carries the
				// item's skill.
				setValue ("caster", null); 
				setValue ("skill", skill); 

				if (BattleController.Instance.battle.mode == Saga.Common.BattleMode.Multiplayer)
				{
					SimpleJSON.JSONClass d = new SimpleJSON.JSONClass();
					
					d["op"] = "is";
					d["item"] = item.itemID.ToString();
					
					AppWarpConnection.Instance.SendChat(d.ToString ());
				}

				SyncVia ("OnSelected");
				
			}
			else
			{
				Debug.LogWarning ("Nothing to select!\n" + skill.mainAction.ToString ());

			}
			
		}
		
		/// <summary>
		/// An allied caster that can move commits the selection, and only this path ends the node.
		/// An enemy unit only previews the allies it could hit, and any other relation just resets
		/// the UI.
		/// </summary>
		void OnCasterSelected (BattleSlotBase caster)
		{			
			BattleController.Instance.resetUI ();
			
			if (caster.Relation == Saga.Common.Relation.Allies)
			{
				
				if (caster.canMove ())
				{
					BattleSlots allSlots = BattleController.Instance.AllSlots;
					
					BattleSlots targets = allSlots.FindPossibleTargets (caster, anyIfNone);
					
					foreach (var slot in allSlots)
					{
						if (targets.Contains (slot))
						{
							if (slot.Alive)
							{
								// The caster's own slot gets the action descriptor but is not put
								// into the Target state.
								if (slot!=caster)
									slot.setState (BattleSlotStates.Target, new ActionDescriptor(caster.ActiveSkill,caster,slot));
								else
									slot.Action=new ActionDescriptor(caster.ActiveSkill,caster,slot);
							}
							else
								slot.setState (BattleSlotStates.DeadTarget, new ActionDescriptor(caster.ActiveSkill,caster,slot));
						}
					}

					// Area highlighting is skipped when the main action's target flags include
					// Random; otherwise every slot that WithTarget returns is marked.
					if ((caster.ActiveSkill.mainAction.Target & SlotFlags.Random)==0)
					{
						BattleSlots aoeTargets=BattleController.Instance.AllSlots.WithTarget(caster,caster.ActiveSkill.mainAction,caster.ActiveSkill.mainAction.Target);
					
						foreach (var slot in allSlots)
						{
							if (aoeTargets.Contains (slot))
							{
								slot.setAsAOETarget (true);
							}
						}
					}
					
					// Ending before the outputs are written keeps selection events from reaching
					// this node while OnSelected runs.
					end ();
					
					setValue ("caster", caster); 
					setValue ("skill", caster.ActiveSkill);
					
					if (BattleController.Instance.battle.mode == Saga.Common.BattleMode.Multiplayer)
					{
						SimpleJSON.JSONClass d = new SimpleJSON.JSONClass();
						
						d["op"] = "cs";
						d["slot"] = caster.Slot.ToString ();
						
						AppWarpConnection.Instance.SendChat(d.ToString ());
					}
					
					SyncVia ("OnSelected");
				}
				else
				{
					Debug.LogErrorFormat ("Caster can't move?! Alive={0} Entity={1} Cooldown={2}",caster.Alive, caster.Entity!=null,caster.Cooldown);
				}
				
			}
			else
			if (caster.Relation == Saga.Common.Relation.Enemies)
			{
				// Allied slots this enemy could target are set to Taunted, without writing outputs
				// or leaving the node.
				BattleSlots allSlots = BattleController.Instance.AllSlots;
				BattleSlots targets = allSlots.FindPossibleTargets (caster, anyIfNone);
				
				foreach (var slot in allSlots)
				{					
					if (targets.Contains (slot) && slot.Relation==Saga.Common.Relation.Allies)
					{
						slot.setState (BattleSlotStates.Taunted, null);						
					}
				}
			}
			
		}
		/// <summary>
		/// Clears the selection and highlights but keeps the node waiting for another choice.
		/// </summary>
		void OnCasterDeselected (BattleSlotBase caster)
		{
			BattleController.Instance.SelectedSlot = null;
			BattleController.Instance.resetUI ();

			if (BattleController.Instance.battle.mode == Saga.Common.BattleMode.Multiplayer)
			{
				SimpleJSON.JSONClass d = new SimpleJSON.JSONClass();
				
				d["op"] = "cd";
				d["slot"] = caster.Slot.ToString ();

				AppWarpConnection.Instance.SendChat(d.ToString ());
			}
		}
		#endregion
	}
}
