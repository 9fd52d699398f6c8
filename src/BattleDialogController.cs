/*
 * Connects battle events to the scripted dialog system and adds three battle-specific dialog
 * actions. BattleDialogController subscribes to the BattleHandler singleton's events once a battle
 * starts. It forwards each event, sometimes with reordered or added arguments, to the matching
 * hook of the base DialogController. While an exclusive or overlay dialog plays, game time is
 * frozen through Time.timeScale and then restored from the player's setting. The nested actions
 * are created by tag name from the register: baloon shows a message balloon on a unit until a tap,
 * ping pings a unit, and set reads an XML element with a type attribute and changes panel
 * controls, slots, hints, stats, cooldowns, positions or tutorial state through BattleController.
 */
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;
using Saga.SkillEffectExecution;
using Saga;
using System.Xml;
using System;
using Vectrosity;




/// <summary>
/// Battle-side dialog controller; it must be enabled before the battle starts, because only the
/// battle-start subscription is made in OnEnable and every other handler is hooked from there.
/// </summary>
public class BattleDialogController : DialogController
{
    /// <summary>
    /// Read by the dialog actions through dialog.controller.slots, so balloon and ping lookups on
    /// this controller see only alive slots, while the set action queries
    /// BattleController.Instance.AllSlots directly and can reach any slot.
    /// </summary>
    public override BattleSlots slots
    {
        get { return BattleController.Instance.AllSlots.Alive(); }
    }

    /// <summary>
    /// Adds the battle action types after the base registrations, keyed by the tag names the dialog
    /// scripts use to create them.
    /// </summary>
    public override void registerActions()
    {
        base.registerActions();

        this.dialogActionRegister["baloon"] = typeof(BattleDialogActionBaloon);
        this.dialogActionRegister["set"] = typeof(BattleDialogActionSet);
        this.dialogActionRegister["ping"] = typeof(BattleDialogActionPing);
    }


    /// <summary>
    /// Only the battle start is subscribed here; the other battle handlers are attached by Init
    /// when that event fires.
    /// </summary>
    void OnEnable()
    {
        BattleHandler.Instance.OnBattleStarted += new BattleTurnCallback(this.Instance_OnBattleStarted);
    }

    void OnDisable()
    {
        // Delegate removal matches on target and method, so this newly built delegate removes the
        // one added in OnEnable.
        BattleHandler.Instance.OnBattleStarted -= new BattleTurnCallback(this.Instance_OnBattleStarted);
    }

    /// <summary>
    /// Init runs before OnStart so the battle event handlers are already attached when the base
    /// start logic runs.
    /// </summary>
    void Instance_OnBattleStarted(Relation turn)
    {
        this.Init();
        this.OnStart();
    }

    /// <summary>
    /// Called on each battle start; the handlers added here stay attached until OnDestroy removes
    /// them from the same list of events.
    /// </summary>
    public override void Init()
    {
 	    base.Init();

        BattleHandler.Instance.OnActionPerformed += new BattleActionFlagCallback(this.Instance_OnActionPerformed);
        BattleHandler.Instance.OnUnitKilled += new BattleSlotsCallback(this.Instance_OnUnitKilled);
        BattleHandler.Instance.OnSkillCharged += new BattleUnitSkillCallback(this.Instance_OnSkillCharged);
        BattleHandler.Instance.OnUnitDraggingEnded += new BattleSlotCallback(this.Instance_OnUnitDraggingEnded);
        BattleHandler.Instance.OnUnitSelected += new BattleSlotCallback(this.Instance_OnUnitSelected);
        BattleHandler.Instance.OnUnitDeselected += new BattleSlotCallback(this.Instance_OnUnitDeselected);
        BattleHandler.Instance.OnSkillPerformStarted += new BattleSkillCallback(this.Instance_OnSkillPerformStarted);
        BattleHandler.Instance.OnTurnChanged += new BattleTurnCallback(this.Instance_OnTurnChanged);
        BattleHandler.Instance.OnBattleEnded += new BattleTurnCallback(this.Instance_OnBattleEnded);
        BattleHandler.Instance.OnItemUsed += new BattleItemSlotCallback(this.Instance_OnItemUsed);
        BattleHandler.Instance.OnTurnSkipped += new BattleTurnCallback(this.Instance_OnTurnSkipped);
        BattleHandler.Instance.OnPanelShown += new BattleHandler.PopUpDelegate(this.Instance_OnPanelShown);
        BattleHandler.Instance.OnPanelHidden += new BattleHandler.PopUpDelegate(this.Instance_OnPanelHidden);
        BattleHandler.Instance.OnCantBeSelectedAsTarget += new BattleSlotCallback(this.Instance_OnCantBeSelectedAsTarget);
    }

    void OnDestroy()
    {
        // Each removal mirrors a subscription in Init, so an event hooked there needs its matching
        // line here.
        BattleHandler.Instance.OnActionPerformed -= new BattleActionFlagCallback(this.Instance_OnActionPerformed);
        BattleHandler.Instance.OnUnitKilled -= new BattleSlotsCallback(this.Instance_OnUnitKilled);
        BattleHandler.Instance.OnSkillCharged -= new BattleUnitSkillCallback(this.Instance_OnSkillCharged);
        BattleHandler.Instance.OnUnitDraggingEnded -= new BattleSlotCallback(this.Instance_OnUnitDraggingEnded);
        BattleHandler.Instance.OnUnitSelected -= new BattleSlotCallback(this.Instance_OnUnitSelected);
        BattleHandler.Instance.OnUnitDeselected -= new BattleSlotCallback(this.Instance_OnUnitDeselected);
        BattleHandler.Instance.OnSkillPerformStarted -= new BattleSkillCallback(this.Instance_OnSkillPerformStarted);
        BattleHandler.Instance.OnTurnChanged -= new BattleTurnCallback(this.Instance_OnTurnChanged);
        BattleHandler.Instance.OnBattleEnded -= new BattleTurnCallback(this.Instance_OnBattleEnded);
        BattleHandler.Instance.OnItemUsed -= new BattleItemSlotCallback(this.Instance_OnItemUsed);
        BattleHandler.Instance.OnTurnSkipped -= new BattleTurnCallback(this.Instance_OnTurnSkipped);
        BattleHandler.Instance.OnPanelShown -= new BattleHandler.PopUpDelegate(this.Instance_OnPanelShown);
        BattleHandler.Instance.OnPanelHidden -= new BattleHandler.PopUpDelegate(this.Instance_OnPanelHidden);
        BattleHandler.Instance.OnCantBeSelectedAsTarget -= new BattleSlotCallback(this.Instance_OnCantBeSelectedAsTarget);
    }

    /// <summary>
    /// Passes the currently selected slot as the caster and the rejected unit as the target.
    /// </summary>
    void Instance_OnCantBeSelectedAsTarget(BattleSlotBase unit)
    {
        OnCantCastOnSelected(BattleController.Instance.SelectedSlot, unit);
    }

    void Instance_OnTurnSkipped(Relation turn)
    {
        OnSkip(turn);
    }

    /// <summary>
    /// The second argument tells OnPopUp whether the panel was hidden: true here, false in
    /// Instance_OnPanelShown.
    /// </summary>
    void Instance_OnPanelHidden(PanelPopUpHelper popUp)
    {
        OnPopUp(popUp.popUpId, true);
    }

    void Instance_OnPanelShown(PanelPopUpHelper popUp)
    {
        OnPopUp(popUp.popUpId, false);
    }

    void Instance_OnItemUsed(InventoryItemInfo item, BattleSlotBase target)
    {
        OnUse(target, item);
    }

    /// <summary>
    /// Only drags of the player's own units count as a swap; drags of units with any other relation
    /// are ignored.
    /// </summary>
    void Instance_OnUnitDraggingEnded(BattleSlotBase unit)
    {
        if(unit.Relation == Relation.Self)
            OnSwap(unit);
    }

    /// <summary>
    /// The skill argument is dropped; OnCast only receives caster and target.
    /// </summary>
    void Instance_OnSkillPerformStarted(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
    {
        this.OnCast(caster, target);
    }

    void Instance_OnBattleEnded(Relation turn)
    {
        this.OnFinished(turn);
    }

    void Instance_OnTurnChanged(Relation turn)
    {
        this.OnTurn(turn);
    }

    void Instance_OnUnitSelected(BattleSlotBase unit)
    {
        this.OnSelect(unit);
    }

    void Instance_OnUnitDeselected(BattleSlotBase unit)
    {
        this.OnDeselect(unit);
    }

    void Instance_OnSkillCharged(BattleSlotBase unit, SkillInfo skill)
    {
        OnCharged(unit, skill);
    }

    void Instance_OnUnitKilled(BattleSlotBase caster, BattleSlotBase target)
    {
        this.OnDeath(caster, target);
    }

    /// <summary>
    /// Forwards with power and flag in swapped order to match the OnSkill parameter order.
    /// </summary>
    void Instance_OnActionPerformed(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power)
    {
        this.OnSkill(caster, target, action, power, flag);
    }

    /// <summary>
    /// A time scale of zero stops Unity's scaled time for blocking dialogs; other show options
    /// leave the battle running.
    /// </summary>
    public override void OnDialogStarted(Dialog dialog)
    {
        switch (dialog.options)
        {
            case DialogShowOptions.Exclusive:
            case DialogShowOptions.Overlay:
                Time.timeScale = 0.0f;
                break;
        }
    }

    /// <summary>
    /// Restores the value kept by PlayerInfo rather than a fixed 1, so the battle resumes at the
    /// player's chosen speed.
    /// </summary>
    public override void OnDialogFinished(Dialog dialog)
    {
        base.OnDialogFinished(dialog);

        switch (dialog.options)
        {
            case DialogShowOptions.Exclusive:
            case DialogShowOptions.Overlay:
                Time.timeScale = PlayerInfo.sharedInstance.getTimeScale();
                break;
        }
    }


    /// <summary>
    /// Shows the inherited message in a balloon on one unit for totalTime and stays active until
    /// the player taps; characterId, relation, slot, message and totalTime are not declared here
    /// and come from the base message action.
    /// </summary>
    public class BattleDialogActionBaloon : IDialogActionMessage
    {
        BattleSlotBase character;

        public BattleDialogActionBaloon()
        {
        }

        public override void Start()
        {
            base.Start();

            // An empty or missing characterId selects by relation and slot; otherwise the id
            // lookup is used and relation and slot are ignored.
            if (string.IsNullOrEmpty(characterId))
            {
                character = dialog.controller.slots.WithRelation(relation).AtSlot(slot);

                if (character == null)
                {
                    Debug.LogErrorFormat("Couldn't find {0} {1} character for baloon!", relation, slot);
                }
            }
            else
            {
                character = dialog.controller.slots.WithCharacterId(characterId);

                if (character == null)
                {
                    Debug.LogErrorFormat("Couldn't find character {0} for baloon!", characterId);
                }
            }

            // Only units and monsters have a balloon helper; if no character was found nothing is
            // shown, but the action still waits for a tap in Update.
            if (character is BattleSlotUnit)
            {
                (character as BattleSlotUnit).helper.showBaloon(message, totalTime);
            }
            else if (character is BattleSlotMonster)
            {
                (character as BattleSlotMonster).helper.showBaloon(message, totalTime);
            }
        }

        public override void Update(float dt)
        {
            base.Update(dt);

            // Presses during the first 0.5 seconds are ignored, so a click right after the balloon
            // appears does not close it.
            if (this.elapsedTime > 0.5f)
            {
                // Only a fresh press counts: mouse button 0 going down this frame, or the first
                // touch in its Began phase.
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
                {
                    if (character is BattleSlotUnit)
                    {
                        (character as BattleSlotUnit).helper.hideBaloon();
                    }
                    else if (character is BattleSlotMonster)
                    {
                        (character as BattleSlotMonster).helper.hideBaloon();
                    }

                    // The balloon is hidden before End, so the next action starts without it on
                    // screen.
                    End();
                }
            }
        }
    }

    /// <summary>
    /// Pings one unit with the duration and magnitude fields and ends inside the same Start call,
    /// without waiting for the ping to finish.
    /// </summary>
    public class BattleDialogActionPing : IDialogAction
    {
        public Slots slot;
        public Relation relation;

        public string characterId;

        /// <summary>
        /// Read leaves these at their initial 2.0; they are passed straight to ping.
        /// </summary>
        public float duration = 2.0f;
        public float magnitude = 2.0f;


        public BattleDialogActionPing()
        {
        }

        public override void Read(XmlElement element)
        {
            base.Read(element);
            // Defaults are relation Self and slot Two; names are matched case-insensitively, and
            // an unknown name makes Enum.Parse throw out of Read.
            this.relation = Relation.Self;

            if (element.HasAttribute("relation"))
            {
                this.relation = (Relation) Enum.Parse(typeof(Relation), element.GetAttribute("relation"), true);
            }

            this.slot = Slots.Two;

            if (element.HasAttribute("slot"))
            {
                this.slot = (Slots) Enum.Parse(typeof(Slots), element.GetAttribute("slot"), true);
            }
            else
            {
                // characterId is read only when slot is absent, so an element with a slot
                // attribute always makes Start use relation and slot.
                this.characterId = element.GetAttribute("characterId");
            }
        }

        public override void Start()
        {
            base.Start();

            if (!String.IsNullOrEmpty(characterId))
            {
                BattleSlotBase bs = dialog.controller.slots.WithCharacterId(characterId);

                // A unit that is not found is skipped silently, unlike the balloon action, which
                // logs an error.
                if (bs)
                {
                    bs.ping(duration, magnitude);
                }
            }
            else
            {
                BattleSlotBase bs = dialog.controller.slots.WithRelation(relation).AtSlot(slot);

                if (bs)
                {
                    bs.ping(duration, magnitude);
                }
            }


            this.End();
        }
    }
    
    /// <summary>
    /// General state setter driven by the XML type attribute; Read keeps the whole element, and
    /// each handler reads its own attributes from it when Start runs.
    /// </summary>
    public class BattleDialogActionSet : IDialogAction
    {
        /// <summary>
        /// Health has no case in Start, so an action of that type does nothing but end.
        /// </summary>
        public enum SetType
        {
            UI, Override, Slot, Hint, Tutorial, Target, Position, Cooldown, Health, Stat, Info,
        }

        /// <summary>
        /// Chooses which part of an enemy's overlay the Info handler anchors to; None yields no
        /// balloon.
        /// </summary>
        public enum ControlSubTypes
        {
            None,
            HealthBar,
            IconChampion,
            IconBoss,
            IconCharged,
            PanelEffects,
            Cooldown,
        }

        /// <summary>
        /// Kept from Read so the handlers can read their attributes in Start; Start must not run
        /// before Read has set it.
        /// </summary>
        XmlElement savedElement;
        public SetType setType;

        public BattleDialogActionSet()
        {
        }

        /// <summary>
        /// Returns None when the attribute is missing or is not a BattlePanelControls name, and
        /// logs only in the second case.
        /// </summary>
        public BattlePanel.BattlePanelControls getBattlePanelControls(XmlElement element, string fieldName)
        {
            BattlePanel.BattlePanelControls control = BattlePanel.BattlePanelControls.None;

            if (element.HasAttribute(fieldName))
            {
                try
                {
                    control = (BattlePanel.BattlePanelControls)Enum.Parse(typeof(BattlePanel.BattlePanelControls), element.GetAttribute(fieldName), true);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("Error reading BattlePanelControls form {0}", element.GetAttribute(fieldName));
                }
            }

            return control;
        }

        /// <summary>
        /// Same pattern for tutorial steps: it defaults to MAX_STEPS and reads the state attribute
        /// unless another field name is given.
        /// </summary>
        static public TutorialStep getTutorialStep(XmlElement element, TutorialStep defaultValue = TutorialStep.MAX_STEPS, string fieldName = "state")
        {
            TutorialStep step = defaultValue;

            if (element.HasAttribute(fieldName))
            {
                try
                {
                    step = (TutorialStep)Enum.Parse(typeof(TutorialStep), element.GetAttribute(fieldName), true);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("Invalid value '{0}' for field {1}", element.GetAttribute(fieldName), fieldName);
                }
            }

            return step;
        }

        /// <summary>
        /// Reads the panel control from id and the flag from override, then passes both to the
        /// battle panel's overrideControl.
        /// </summary>
        void OnSetTypeOverride()
        {
            BattlePanel.BattlePanelControls overridenControl = getBattlePanelControls(savedElement, "id");
            bool overrideEnable = Saga.Utils.Convert.toBool(savedElement.GetAttribute("override"), true);

            BattleController.Instance.battlePanel.overrideControl(overridenControl, overrideEnable);
        }

        /// <summary>
        /// Applies enable and visible to one panel control; with a missing or bad id the call is
        /// made with BattlePanelControls.None.
        /// </summary>
        void OnSetTypeUI()
        {
            BattlePanel.BattlePanelControls control = getBattlePanelControls(savedElement, "id");
            bool enable = Saga.Utils.Convert.toBool(savedElement.GetAttribute("enable"), true);
            bool visible = Saga.Utils.Convert.toBool(savedElement.GetAttribute("visible"), true);

            BattleController.Instance.battlePanel.setControlState(control, enable, visible);
        }

        /// <summary>
        /// Changes input and drag rules for one slot or, without a slot attribute, for every slot
        /// of the relation; relation is required, since Enum.Parse throws when it is missing or
        /// unknown.
        /// </summary>
        void OnSetTypeSlot()
        {
            Relation relation = (Relation)Enum.Parse(typeof (Relation), savedElement.GetAttribute("relation"), true);

            if (savedElement.HasAttribute("slot"))
            {
                Slots slot = (Slots)Enum.Parse(typeof (Slots), savedElement.GetAttribute("slot"), true);
                BattleSlotBase bs = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);

                if (bs != null)
                {
                    // Input changes only when enable is present, so an element that sets only
                    // slotCanDragTo leaves input as it was.
                    if (savedElement.HasAttribute("enable"))
                    {
                        bool enable = Saga.Utils.Convert.toBool(savedElement.GetAttribute("enable"), true);
                        bs.setInput(enable);
                    }
  
                    // All stays in place when the attribute cannot be parsed, after the error is
                    // logged.
                    Slots slotCanDragTo = Slots.All;
                    
                    if (savedElement.HasAttribute("slotCanDragTo"))
                    {
                        try
                        {
                            slotCanDragTo = (Slots) Enum.Parse(typeof (Slots), savedElement.GetAttribute("slotCanDragTo"), true);
                        }
                        catch (Exception e)
                        {
                            Debug.LogErrorFormat("Error reading slot can drag to : {0}", savedElement.GetAttribute("slotCanDragTo"));
                        }

                        // Only allied slots get slot movement; for any other fraction the parsed
                        // value is dropped.
                        if (bs.Fraction == Fractions.Allies)
                        {
                            bs.AsUnit.enableSlotMovement(slotCanDragTo);
                        }
                    }
                }
            }
            else
            {
                BattleSlots slots = BattleController.Instance.AllSlots.WithRelation(relation);
                
                if (slots != null)
                {
                    // The h flags record which attributes were present, so each unit only receives
                    // the settings the element names; for example relation="Self" enable="false"
                    // calls setInput(false) on every Self slot and leaves dragging alone.
                    bool henable = false;
                    bool enable = true;
                    
                    if (savedElement.HasAttribute("enable"))
                    {
                        enable = Saga.Utils.Convert.toBool(savedElement.GetAttribute("enable"), true);
                        henable = true;
                    }
                    
                    bool hslot = false;
                    Slots slotCanDragTo = Slots.All;
                    
                    if (savedElement.HasAttribute("slotCanDragTo"))
                    {
                        try
                        {
                            slotCanDragTo = (Slots) Enum.Parse(typeof (Slots), savedElement.GetAttribute("slotCanDragTo"), true);
                        }
                        catch (Exception e)
                        {
                            Debug.LogErrorFormat("Error reading slot can drag to : {0}", savedElement.GetAttribute("slotCanDragTo"));
                        }
                        
                        hslot = true;
                    }

                    slots.ForEach((unit) => {
                        if (henable)
                        {
                            unit.setInput(enable);
                        }

                        if (hslot)
                        {
                            if (unit.Fraction == Fractions.Allies)
                            {
                                unit.AsUnit.enableSlotMovement(slotCanDragTo);
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Forces target selection onto one slot through a static field on BattleSlots, so the
        /// choice outlives this action.
        /// </summary>
        void OnSetTypeTarget()
        {
            bool enable = Saga.Utils.Convert.toBool(savedElement.GetAttribute("enable"), true);

            if (enable)
            {
                BattleSlotBase battleSlot = null;

                // slot takes priority over characterId; relation is read only together with slot.
                if (savedElement.HasAttribute("slot"))
                {
                    Relation relation = (Relation)Enum.Parse(typeof (Relation), savedElement.GetAttribute("relation"), true);
                    Slots slot = (Slots)Enum.Parse(typeof (Slots), savedElement.GetAttribute("slot"), true);
                    battleSlot = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
                }
                else if (savedElement.HasAttribute("characterId"))
                {
                    string characterId = savedElement.GetAttribute("characterId");
                    battleSlot = BattleController.Instance.AllSlots.WithCharacterId(characterId);
                }

                // Only the Slot value is stored, not the relation; if nothing matched, the
                // previous value stays in place.
                if (battleSlot != null)
                {
                    BattleSlots.FindSelectedTargetWillSelectSpecificSlot = battleSlot.Slot;
                }
            }
            else
            {
                // Disabling writes Slots.Zero back into the static field.
                BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Zero;
            }
        }

        /// <summary>
        /// Swaps two units found by slot or character id; slotTo is resolved with the same relation
        /// attribute as slot, so both ends are on one side when addressed by slot.
        /// </summary>
        void OnSetTypePosition()
        {
            BattleSlotBase bs = null;

            if (savedElement.HasAttribute("slot"))
            {
                Relation relation = (Relation)Enum.Parse(typeof (Relation), savedElement.GetAttribute("relation"), true);
                Slots slot = (Slots)Enum.Parse(typeof (Slots), savedElement.GetAttribute("slot"), true);
                bs = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
            }
            else if (savedElement.HasAttribute("characterId"))
            {
                string characterId = savedElement.GetAttribute("characterId");
                bs = BattleController.Instance.AllSlots.WithCharacterId(characterId);
            }

            BattleSlotBase bsTo = null;

            if (savedElement.HasAttribute("slotTo"))
            {
                Relation relation = (Relation)Enum.Parse(typeof (Relation), savedElement.GetAttribute("relation"), true);
                Slots slot = (Slots)Enum.Parse(typeof (Slots), savedElement.GetAttribute("slotTo"), true);
                bsTo = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
            }
            else if (savedElement.HasAttribute("characterIdTo"))
            {
                string characterId = savedElement.GetAttribute("characterIdTo");
                bsTo = BattleController.Instance.AllSlots.WithCharacterId(characterId);
            }

            // Nothing happens unless both ends were found.
            if (bs && bsTo)
            {
                BattleController.Instance.SwapUnitsNoEvents(bs, bsTo);
            }
        }

        /// <summary>
        /// Sets one unit's cooldown from the cooldown attribute, read through toInt with 0 as its
        /// second argument.
        /// </summary>
        void OnSetTypeCooldown()
        {
            BattleSlotBase bs = null;

            if (savedElement.HasAttribute("slot"))
            {
                Relation relation = (Relation)Enum.Parse(typeof (Relation), savedElement.GetAttribute("relation"), true);
                Slots slot = (Slots)Enum.Parse(typeof (Slots), savedElement.GetAttribute("slot"), true);
                bs = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
            }
            else if (savedElement.HasAttribute("characterId"))
            {
                string characterId = savedElement.GetAttribute("characterId");
                bs = BattleController.Instance.AllSlots.WithCharacterId(characterId);
            }

            int cooldown = Saga.Utils.Convert.toInt(savedElement.GetAttribute("cooldown"), 0);

            if (bs)
            {
                BattleController.Instance.SetUnitCooldown(bs, cooldown);
            }
        }

        /// <summary>
        /// Writes one stat value into one of three stat layers, then asks the unit to recompute
        /// that stat.
        /// </summary>
        void OnSetTypeStat()
        {
            BattleSlotBase bs = null;

            if (savedElement.HasAttribute("slot"))
            {
                Relation relation = (Relation)Enum.Parse(typeof (Relation), savedElement.GetAttribute("relation"), true);
                Slots slot = (Slots)Enum.Parse(typeof (Slots), savedElement.GetAttribute("slot"), true);
                bs = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
            }
            else if (savedElement.HasAttribute("characterId"))
            {
                string characterId = savedElement.GetAttribute("characterId");
                bs = BattleController.Instance.AllSlots.WithCharacterId(characterId);
            }

            Saga.Common.SkillStats skillStat = 0;

            // A missing or unknown stat name logs and returns before any unit is touched.
            try
            {
                skillStat = (Saga.Common.SkillStats)Enum.Parse(typeof(Saga.Common.SkillStats), savedElement.GetAttribute("stat"), true);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Invalid stat name: {0}", savedElement.GetAttribute("stat"));
                return;
            }

            float value = Saga.Utils.Convert.toFloat(savedElement.GetAttribute("value"), 0);
            
            if (bs)
            {
                // The target attribute, lowercased and defaulting to passive, picks the layer:
                // base writes statsBase, passive writes statsEffectsRel, active writes statsRel;
                // for example target="Active" becomes active and writes statsRel.
                string target = "passive";

                if (savedElement.HasAttribute("target"))
                    target = savedElement.GetAttribute("target").ToLower();

                if (target == "base")
                {
                    bs.statsBase.setStatValue(skillStat, value);
                }
                else if (target == "passive")
                {
                    bs.statsEffectsRel.setStatValue(skillStat, value);
                }
                else if (target == "active")
                {
                    bs.statsRel.setStatValue(skillStat, value);
                }

                 // Runs even when target matched none of the three layers, so an unknown target
                 // only refreshes the stat.
                 bs.updateStats(skillStat);
            }
        }

        /// <summary>
        /// Shows one kind of hint chosen by attributes: slotTo gives a moving hint between two
        /// slots, hold gives a holding hint, and neither gives a plain hint at the slot; enable
        /// false hides the hint.
        /// </summary>
        void OnSetTypeHint()
        {
            bool enable = Saga.Utils.Convert.toBool(savedElement.GetAttribute("enable"), true);
            
            if (enable)
            {
                if (savedElement.HasAttribute("slot"))
                {
                    Relation relation = (Relation)Enum.Parse(typeof (Relation), savedElement.GetAttribute("relation"), true);
                    Slots slot = (Slots)Enum.Parse(typeof (Slots), savedElement.GetAttribute("slot"), true);

                    // Both ends share the same relation, and a missing unit at either end is
                    // logged separately.
                    if (savedElement.HasAttribute("slotTo"))
                    {
                        Slots slotTo = (Slots)Enum.Parse(typeof (Slots), savedElement.GetAttribute("slotTo"), true);

                        BattleSlotBase bs = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
                        
                        if (bs)
                        {
                            BattleSlotBase bsTo = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slotTo);
                            
                            if (bsTo)
                            {
                                BattleController.Instance.battlePanel.showHintMoving(bs.center.position, bsTo.center.position);
                            }
                            else
                            {
                                Debug.LogErrorFormat("Action Set::Hint unit 2 not found! {0}:{1}", slotTo, relation);
                            }
                        }
                        else
                        {
                            Debug.LogErrorFormat("Action Set::Hint unit not found! {0}:{1}", slot, relation);
                        }
                    }
                    else if (savedElement.HasAttribute("hold"))
                    {
                        // Only the presence of hold matters here; its value is not read.
                        BattleSlotBase bs = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
                        
                        if (bs)
                        {
                            BattleController.Instance.battlePanel.showHintHolding(bs.center.position);
                        }
                        else
                        {
                            Debug.LogErrorFormat("Action Set::Hint unit not found! {0}:{1}", slot, relation);
                        }
                    }
                    else
                    {
                        BattleSlotBase bs = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
                        
                        if (bs)
                        {
                            BattleController.Instance.battlePanel.showHint(bs.center.position);
                        }
                        else
                        {
                            Debug.LogErrorFormat("Action Set::Hint unit not found! {0}:{1}", slot, relation);
                        }
                    }
                }
                else if (savedElement.HasAttribute("id"))
                {
                    string id = savedElement.GetAttribute("id");
                }
            }
            else
            {
                BattleController.Instance.battlePanel.hideHint();
            }
        }

        /// <summary>
        /// Shows an info balloon anchored to a panel control, to part of an enemy's overlay, or to
        /// a unit's center; enable false hides it.
        /// </summary>
        void OnSetTypeInfo()
        {
            bool enable = Saga.Utils.Convert.toBool(savedElement.GetAttribute("enable"), true);
            
            if (enable)
            {
                // Each style attribute falls back when missing or invalid: direction Left, icon
                // Boss, overlay None, corner Auto.
                BattlePanel.BaloonDirection direction = readEnumValue(savedElement, "direction", BattlePanel.BaloonDirection.Left);
                BattlePanel.BaloonIcon icon = readEnumValue(savedElement, "icon", BattlePanel.BaloonIcon.Boss);
                BattlePanel.BaloonOverlay overlay = readEnumValue(savedElement, "overlay", BattlePanel.BaloonOverlay.None);
                BattlePanel.BaloonTargetCorner corner = readEnumValue(savedElement, "corner", BattlePanel.BaloonTargetCorner.Auto);

                // A literal text wins over textId, which is looked up through LocalLang; with
                // neither, the balloon gets empty text.
                string text = string.Empty;

                if (savedElement.HasAttribute("text"))
                {
                    text = savedElement.GetAttribute("text");
                }
                else if (savedElement.HasAttribute("textId"))
                {
                    text = LocalLang.findTextWithStringId(savedElement.GetAttribute("textId"));
                }
                
                RectTransform rt = null;
                
                // controlId is checked first, so on the same element it takes priority over slot
                // and characterId.
                if (savedElement.HasAttribute("controlId"))
                {
                    BattlePanel.BattlePanelControls control = readEnumValue(savedElement, "controlId", BattlePanel.BattlePanelControls.None);
                    rt = BattleController.Instance.battlePanel.getRectTransformById(control);
                    
                    if (rt != null)
                    {
                        BattleController.Instance.battlePanel.showBaloonInfo(rt, text, direction, overlay, icon, corner);
                    }
                }
                else if (savedElement.HasAttribute("slot") || savedElement.HasAttribute("characterId"))
                {
                    BattleSlotBase bs = null;
                    
                    if (savedElement.HasAttribute("slot"))
                    {
                        // Unlike the other handlers, slot and relation go through readEnumValue
                        // here, so bad values fall back to Two and Self instead of throwing.
                        Slots slot = readEnumValue(savedElement, "slot", Slots.Two);
                        Relation relation = readEnumValue(savedElement, "relation", Relation.Self);

                        bs = BattleController.Instance.AllSlots.WithRelation(relation).AtSlot(slot);
                    }
                    else
                    {
                        bs = BattleController.Instance.AllSlots.WithCharacterId(savedElement.GetAttribute("characterId"));
                    }

                    if (bs)
                    {
                        // With subType the balloon anchors to a piece of the enemy's helper; for a
                        // unit of any other fraction nothing is shown.
                        if (savedElement.HasAttribute("subType"))
                        {
                            ControlSubTypes subType = readEnumValue(savedElement, "subType", ControlSubTypes.None);

                            if (bs.Fraction == Fractions.Enemies)
                            {
                                switch (subType)
                                {
                                    case ControlSubTypes.IconBoss:
                                        rt = bs.AsMonster.helper.groupIsBoss.GetComponent<RectTransform>();
                                        break;
                                    case ControlSubTypes.Cooldown:
                                        rt = bs.AsMonster.helper.textCooldown.GetComponent<RectTransform>();
                                        break;
                                    case ControlSubTypes.IconChampion:
                                        rt = bs.AsMonster.helper.groupIsMiniBoss.GetComponent<RectTransform>();
                                        break;
                                    case ControlSubTypes.IconCharged:
                                        rt = bs.AsMonster.helper.groupIconIsCharged.GetComponent<RectTransform>();
                                        break;
                                    case ControlSubTypes.HealthBar:
                                        rt = bs.AsMonster.helper.sliderHealth.GetComponent<RectTransform>();
                                        break;
                                    case ControlSubTypes.PanelEffects:
                                        rt = bs.AsMonster.helper.effectsHelper.GetComponent<RectTransform>();
                                        break;

                                }

                                // rt stays null for None, and then no balloon appears.
                                if (rt)
                                {
                                    BattleController.Instance.battlePanel.showBaloonInfo(rt, text, direction, overlay, icon, corner);
                                }
                            }
                        }
                        else
                        {
                            // Without subType the position overload is used, and corner is not
                            // passed.
                            BattleController.Instance.battlePanel.showBaloonInfo(bs.center.position, text, direction, overlay, icon);
                        }
                    }
                }
            }
            else
            {
                BattleController.Instance.battlePanel.hideBaloonInfo();
            }
        }

        /// <summary>
        /// The step comes from the state attribute and defaults to FIGHT_SLIDELEFT.
        /// </summary>
        void OnSetTypeTutorial()
        {
            TutorialStep step = getTutorialStep(savedElement, TutorialStep.FIGHT_SLIDELEFT);
            TutorialManager.Instance.SkipToStep(step);
        }

        /// <summary>
        /// Every handler runs synchronously, so the action ends in the same call that starts it.
        /// </summary>
        public override void Start()
        {
            base.Start();

            switch (setType)
            {
                case SetType.Override:
                    OnSetTypeOverride();
                    break;
                case SetType.UI:
                    OnSetTypeUI();
                    break;
                case SetType.Slot:
                    OnSetTypeSlot();
                    break;
                case SetType.Target:
                    OnSetTypeTarget();
                    break;
                case SetType.Position:
                    OnSetTypePosition();
                    break;
                case SetType.Cooldown:
                    OnSetTypeCooldown();
                    break;
                case SetType.Stat:
                    OnSetTypeStat();
                    break;
                case SetType.Hint:
                    OnSetTypeHint();
                    break;
                case SetType.Info:
                    OnSetTypeInfo();
                    break;
                case SetType.Tutorial:
                    OnSetTypeTutorial();
                    break;
            }

            this.End();
        }

        /// <summary>
        /// Works for any enum T, ignoring case: a missing attribute returns the default silently,
        /// while a value that is not a name of T is logged and also yields the default.
        /// </summary>
        public static T readEnumValue<T>(XmlElement element, string fieldName, T defaultValue)
            where T : struct
        {
            if (element.HasAttribute(fieldName))
            {
                T result = defaultValue;
                string value = element.GetAttribute(fieldName);
                
                try
                {
                    result = (T) Enum.Parse(typeof (T), value, true);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("Enum {0} doesn't contain value '{1}'\n{2}", typeof (T).Name, value, e.Message);
                }
                
                return result;
            }
            
            return defaultValue;
        }
        
        /// <summary>
        /// The type attribute is mandatory: Enum.Parse throws for a missing or unknown name after
        /// savedElement is stored but before setType is set.
        /// </summary>
        public override void Read(XmlElement element)
        {
            base.Read(element);
            this.savedElement = element;
            this.setType = (SetType)Enum.Parse(typeof(SetType), element.GetAttribute("type"), true);
        }
    }
}
