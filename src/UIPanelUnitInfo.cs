/*
 * Extends the unit panel with six equipment slots and with browsing through the player's units.
 * init runs the base setup, resets every slot widget, then fills each slot from the unit's
 * equipped items. Icons and rarity come from the battle's player inventory, and entries with an
 * empty id get a placeholder slot sprite. Pressing a slot shows equippmentInfoHelper in place of
 * the description and stats panels, and lastEquippmentHelper tracks which slot is highlighted.
 * Going back to description or stats hides the helper and clears the highlight, and the left and
 * right buttons re-run init on a neighbouring player unit.
 */
using Saga;
using Saga.Common;
using Saga.Exceptions;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Database.Entities.Cards;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Saga.Security;

// Battle unit view
public class UIPanelUnitInfo : UIPanelMonsterInfo
{
    public UIEquippmentItemHelper[] equippment;
    public PanelEquippmentInfoHelper equippmentInfoHelper;

    [HideInInspector]
    public UIEquippmentItemHelper lastEquippmentHelper;

    /// <summary>
    /// Moves the highlight by unhighlighting the previous widget and highlighting the new one.
    /// Passing null only clears it.
    /// </summary>
    private void selectedHelper(UIEquippmentItemHelper helper)
    {
        if(lastEquippmentHelper != null)
        {
            lastEquippmentHelper.setSelected(false);
        }
        lastEquippmentHelper = helper;
        if (lastEquippmentHelper != null)
        {
            lastEquippmentHelper.setSelected(true);
        }
    }

    /// <summary>
    /// Leaving the equipment view brings back the title bar and clears the slot highlight.
    /// </summary>
    public override void showUnitDescription()
    {
        base.showUnitDescription();

        equippmentInfoHelper.gameObject.SetActive(false);
        titleBarCharacter.SetActive(true);
        selectedHelper(null);
    }

    /// <summary>
    /// Also runs at the end of every tab change, because the base OnTabChanged calls this override.
    /// </summary>
    public override void showUnitStats()
    {
        base.showUnitStats();

        equippmentInfoHelper.gameObject.SetActive(false);
        titleBarCharacter.SetActive(true);
        selectedHelper(null);
    }

    /// <summary>
    /// Shows details for slot idx only when an entry with a non-empty item id maps there. Empty or
    /// unmatched slots fall back to the stats view. idx must be 0..5 to index equippment.
    /// </summary>
    public virtual void showUnitEquippmentInfo(int idx)
    {
        EquippmentInfo info = findEquippmentInfoByIdx(selectedUnit, idx);
        if (info != null)
        {
            if (!string.IsNullOrEmpty(info.ItemID))
            {
                equippmentInfoHelper.init(selectedUnit, info);
                equippmentInfoHelper.gameObject.SetActive(true);

                SoundManager.sharedManager.sfx.playSound(SoundLayers.SFX, "tap_tab", 1.0f);

                panelDescription.SetActive(false);
                panelStats.SetActive(false);
                titleBarCharacter.SetActive(false);
                selectedHelper(equippment[idx]);
                return;
            }
        }
        showUnitStats();
    }

    /// <summary>
    /// base.init ends by building the starting tab, which reaches the showUnitStats override. So
    /// equippmentInfoHelper and titleBarCharacter must be assigned before any code below runs.
    /// </summary>
    public override void init(BattleSlotBase unit)
    {
        base.init(unit);

        equippmentInfoHelper.gameObject.SetActive(false);

        // All six slot widgets are reset before filling, so slots without an entry keep their
        // reset look. equippment needs at least six entries.
        for (int u = 0; u < 6; u++)
        {
            equippment[u].init();
        }

        var list = unit.Entity.EquippedItems;
        foreach (EquippmentInfo info in list)
        {
            string id = info.ItemID.ToString();
            int idx = slot2idx(info.Slot);
            if (idx != -1)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    equippment[idx].enabled = true;
                    Debug.LogWarningFormat("Equippment slot {0} equipped with {1}", info.Slot, id);
                    // Items are matched by comparing ids as strings against the battle's player
                    // inventory.
                    InventoryItemInfo item = BattleController.Instance.battle.PlayerItems.Find(x => x.Id.ToString() == info.ItemID.ToString());
                    if (item != null)
                    {
                        var sprites = AE.Utils.GetSpriteIconByItemType(item.icon, RewardItemType.GearInventoryItem);
                        Sprite spriteMask = sprites.a;
                        Sprite spriteRGB = sprites.rgb;
                        equippment[idx].init(spriteRGB, spriteMask, item.rarity);
                    }
                    else
                    {
                        Debug.LogErrorFormat("Couldn't find player equippment by id {0}", id);
                    }
                }
                else
                {
                    // An entry with an empty id shows a placeholder sprite named after the
                    // lowercased equipment type, with Common rarity.
                    equippment[idx].enabled = true;
                    Sprite spriteMask = null;
                    Sprite spriteRGB = null;
                    SpriteManager.findManagerByNameOrAdd("eq_slots").findSpriteAndMaskByName(slot2spriteName(info.equippmentType), out spriteRGB, out spriteMask);
                    equippment[idx].init(spriteRGB, spriteMask, Rarity.Common);
                }
            }
            else
            {
                Debug.LogWarningFormat("Invalid equippment slot {0}", info.Slot);
            }
        }
    }

    public override void OnTabChanged(int tabIndex)
    {
        base.OnTabChanged(tabIndex);
    }

    /// <summary>
    /// Returns the first equipped entry whose slot maps to idx0, or null when none does.
    /// </summary>
    private EquippmentInfo findEquippmentInfoByIdx(BattleSlotBase unit, int idx0)
    {
        var list = unit.Entity.EquippedItems;
        foreach (EquippmentInfo info in list)
        {
            string id = info.ItemID.ToString();
            int idx = slot2idx(info.Slot);
            if (idx == idx0)
            {
                return info;
            }
        }
        return null;
    }

    public void OnPushedEquippmentItem(int idx)
    {
        showUnitEquippmentInfo(idx);
    }

    /// <summary>
    /// Steps to the previous player unit, wrapping from first to last. A unit that is not in the
    /// list jumps to the last one. With three units, index 0 goes to 2.
    /// </summary>
    public void OnPushedLeft()
    {
        SoundManager.sharedManager.sfx.playSound(SoundLayers.SFX, "tap_slide", 1.0f);

        BattleSlots units = BattleController.Instance.AllSlots.WithFraction(Fractions.Player);
        int index = units.IndexOf(selectedUnit);
        if (index == -1)
        {
            index = units.Count - 1;
        }
        else
        {
            index--;
            if (index == -1)
            {
                index = units.Count - 1;
            }
        }
        init(units[index]);
    }

    /// <summary>
    /// Steps to the next player unit, wrapping from last to first. A unit that is not in the list
    /// jumps to the first one. With three units, index 2 goes to 0.
    /// </summary>
    public void OnPushedRight()
    {
        SoundManager.sharedManager.sfx.playSound(SoundLayers.SFX, "tap_slide", 1.0f);

        BattleSlots units = BattleController.Instance.AllSlots.WithFraction(Fractions.Player);
        int index = units.IndexOf(selectedUnit);
        if (index == -1)
        {
            index = 0;
        }
        else
        {
            index++;
            if (index >= units.Count)
            {
                index = 0;
            }
        }
        init(units[index]);
    }
	
    /// <summary>
    /// Maps each slot to its position in equippment. Any other slot gives -1, which init logs and
    /// skips.
    /// </summary>
    private int slot2idx(Saga.Common.EquippmentSlot slot)
    {
        switch(slot)
        {
            case EquippmentSlot.HEAD: return 0;
            case EquippmentSlot.BODY: return 1;
            case EquippmentSlot.HAND: return 2;
            case EquippmentSlot.FOOT: return 3;
            case EquippmentSlot.LEFTACCESSORY: return 4;
            case EquippmentSlot.RIGHTACCESSORY: return 5;
        }
        return -1;
    }

    private string slot2spriteName(EquippmentType slot)
    {
        return slot.ToString().ToLower();
    }
}
