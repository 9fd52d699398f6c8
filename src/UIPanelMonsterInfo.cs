/*
 * Dialog that shows a battle unit's details: name, level, health, race, class, core stats with
 * their changes, tier badge and thumbnail, plus three tabs that list skills, perks and active
 * effects. init fills the fixed fields and decides which tabs can be clicked, then selects the
 * starting tab. OnTabChanged rebuilds the list through spawnerSkills and always ends on the stats
 * panel. The unit is kept in selectedUnit, so init must run before any tab or panel method. The
 * current tab index lives in a static on BattlePanelUnitInfo, and OnOpenned reads the unit to show
 * from that same class.
 */
using Saga;
using Saga.Common;
using Saga.Exceptions;
using Saga.Database;
using Saga.Database.Entities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Battle unit view
public class UIPanelMonsterInfo : PanelDialog
{
    public Image imageUnitThumbnail;
    public Image imageUnitHp;
    public GameObject titleBarCharacter;
    public SpriteWithMask spriteWithMaskTier;
    public Text textUnitTitle;
    public Text textUnitLevel;
    public Text textHP;
    public Text textHPTotal;
    public Text textRace;
    public Text textClass;
    public Text textSTR;
    public Text textINT;
    public Text textDEX;
    public Text textVIT;
    public Text[] statsLabels;
    public Toggle[] tabPages;
    public UISpawner spawnerSkills;
    public Sprite[] spritesForSkillIcon;
    public GameObject originMonster;
    public GameObject spawnedMonster;
    public GameObject panelDescription;
    public GameObject panelStats;
    public Text textDescription;
    public GameObject baloonTutorialSkills;
    public Text baloonTutorialSkillsText;

    protected BattleSlotBase selectedUnit;

    /// <summary>
    /// Tab opened by init: 0 is skills, 1 perks, 2 effects. It indexes tabPages directly, so it
    /// must be below tabPages.Length.
    /// </summary>
    public int startTabIndex = 2;

    public Sprite getMonsterBackgroundThumbnail()
    {
        return null;
    }

    /// <summary>
    /// Returns the index of the highest entity stat in the order STR, INT, DEX, VIT, and this order
    /// must match statsLabels. The comparison is strict, so a tie keeps the earlier index: STR 12,
    /// INT 15, DEX 15, VIT 9 gives 1. If every value is -100 or less, the result is 0.
    /// </summary>
    public int getMaxStatIndex(BattleSlotBase unit)
    {
        float[] values = { unit.Entity.Strength, unit.Entity.Intelligence, unit.Entity.Dexterity, unit.Entity.Vitality };
        float max = -100;
        int maxIndex = 0;
        for (int u = 0; u < values.Length; u++)
        {
            if (values[u] > max)
            {
                max = values[u];
                maxIndex = u;
            }
        }
        return maxIndex;
    }

    /// <summary>
    /// Backed by a static, so the value survives between panel instances and openings.
    /// </summary>
    public int lastTabIndex
    {
        get { return BattlePanelUnitInfo.LastTabIndex; }
        set { BattlePanelUnitInfo.LastTabIndex = value; }
    }

    /// <summary>
    /// Refreshes the title and tier badge, then shows the description panel and hides the stats
    /// panel. The tier indexes a nine-entry name table, so it must lie in 0..8.
    /// </summary>
    public virtual void showUnitDescription()
    {
        textUnitTitle.text = LocalLang.findTextWithStringId(selectedUnit.Entity.Name);
        Sprite spriteTier = null;
        Sprite spriteMaskTier = null;
        string[] tiersSprites = { "tier_0", "tier_1", "tier_2", "tier_3", "tier_4", "tier_5", "tier_6", "tier_7", "tier_8" };
        SpriteManager.findManagerByNameOrAdd("tiers").findSpriteAndMaskByName(tiersSprites[selectedUnit.Entity.Tier], out spriteTier, out spriteMaskTier);
        spriteWithMaskTier.setSprites(spriteTier, spriteMaskTier);

        SoundManager.sharedManager.sfx.playSound(SoundLayers.SFX, "tap_tab", 1.0f);

        panelDescription.SetActive(true);
        panelStats.SetActive(false);
    }

    /// <summary>
    /// Does the same refresh as showUnitDescription but shows the stats panel and plays the slide
    /// sound. OnTabChanged ends with this call, so every tab switch lands on the stats view.
    /// </summary>
    public virtual void showUnitStats()
    {
        textUnitTitle.text = LocalLang.findTextWithStringId(selectedUnit.Entity.Name);
        Sprite spriteTier = null;
        Sprite spriteMaskTier = null;
        string[] tiersSprites = { "tier_0", "tier_1", "tier_2", "tier_3", "tier_4", "tier_5", "tier_6", "tier_7", "tier_8" };
        SpriteManager.findManagerByNameOrAdd("tiers").findSpriteAndMaskByName(tiersSprites[selectedUnit.Entity.Tier], out spriteTier, out spriteMaskTier);
        spriteWithMaskTier.setSprites(spriteTier, spriteMaskTier);

        SoundManager.sharedManager.sfx.playSound(SoundLayers.SFX, "tap_slide", 1.0f);

        panelDescription.SetActive(false);
        panelStats.SetActive(true);
    }

    /// <summary>
    /// Switches to whichever panel is not showing, judged by whether the stats panel is active.
    /// </summary>
    public void toggleUnitStatsOrDescription()
    {
        if (panelStats.activeSelf)
        {
            showUnitDescription();
        }
        else
        {
            showUnitStats();
        }
    }

    /// <summary>
    /// Converts health for display so that any positive health never shows as 0: 0.4 rounds to 0
    /// and is raised to 1, 37.6 gives 38, and 0 or negative values give 0.
    /// </summary>
    public static int floatHealthToInt(float value)
    {
        if (value > 0)
        {
            int i = Mathf.RoundToInt(value);
            if (i == 0)
            {
                return 1;
            }
            else
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Fills the whole panel for one unit. selectedUnit is assigned first because hasEffects and
    /// the tab code read it.
    /// </summary>
    public virtual void init(BattleSlotBase unit)
    {
        selectedUnit = unit;

        textUnitTitle.text = LocalLang.findTextWithStringId(unit.Entity.Name);
        textUnitLevel.text = unit.Entity.Level.ToString();

        textHP.text = floatHealthToInt(unit.statsActual.HP).ToString();
        textHPTotal.text = "/" + floatHealthToInt(unit.statsBase.HP).ToString();
        // The fill shows the share of health lost, with the ratio clamped to 0..1 first: 30 of 120
        // HP gives 1 - 0.25 = 0.75.
        imageUnitHp.fillAmount = 1f - Mathf.Clamp01(unit.statsActual.HP / unit.statsBase.HP);

        // Race and class labels come from localization keys built from the lowercased enum names.
        textRace.text = LocalLang.findTextWithStringId(string.Format("txt_race_{0}_nam", unit.Entity.Race.ToString().ToLower()));
        textClass.text = LocalLang.findTextWithStringId(string.Format("txt_class_{0}", unit.Entity.Class.ToString().ToLower()));
        textDescription.text = LocalLang.findTextWithStringId(unit.Entity.Description);

        // Each stat label shows the base value, followed by its difference from the actual value.
        setColoredTextNumber(textSTR, unit.statsActual.ActualSTR, unit.statsBase.ActualSTR);
        setColoredTextNumber(textDEX, unit.statsActual.ActualDEX, unit.statsBase.ActualDEX);
        setColoredTextNumber(textVIT, unit.statsActual.ActualVIT, unit.statsBase.ActualVIT);
        setColoredTextNumber(textINT, unit.statsActual.ActualINT, unit.statsBase.ActualINT);

        // The highest stat gets the stronger gold tint. statsLabels needs at least four entries.
        int maxStatIndex = getMaxStatIndex(unit);
        for (int u = 0; u < 4; u++)
        {
            if (u != maxStatIndex)      { statsLabels[u].color = new Color(251f/255f, 214f/255f, 151f/255f, 1);          }
            else                        { statsLabels[u].color = new Color(255f/255f, 190f/255f, 17f/255f, 1);           }
        }

        // A tab can only be clicked when it has something to list, and a disabled tab's label
        // turns gray. The effects tab uses the same filter as its list.
        tabPages[0].interactable = selectedUnit.Skills.Count > 0;
        tabPages[0].GetComponentInChildren<Text>().color = tabPages[0].interactable ? Color.white : Color.gray;
        tabPages[1].interactable = selectedUnit.Entity.Perks.Count > 0;
        tabPages[1].GetComponentInChildren<Text>().color = tabPages[1].interactable ? Color.white : Color.gray;
        tabPages[2].interactable = hasEffects();
        tabPages[2].GetComponentInChildren<Text>().color = tabPages[2].interactable ? Color.white : Color.gray;

        Sprite spriteTier = null;
        Sprite spriteMaskTier = null;
        string[] tiersSprites = { "tier_0", "tier_1", "tier_2", "tier_3", "tier_4", "tier_5", "tier_6", "tier_7", "tier_8" };
        SpriteManager.findManagerByNameOrAdd("tiers").findSpriteAndMaskByName(tiersSprites[unit.Entity.Tier], out spriteTier, out spriteMaskTier);
        spriteWithMaskTier.setSprites(spriteTier, spriteMaskTier);


        // Player units and other units load thumbnails from different asset groups. Only
        // non-player units fall back to the unknown-monster image when the load returns null.
        if (unit.Fraction == Fractions.Player)
        {
            imageUnitThumbnail.gameObject.SetActive(true);
            imageUnitThumbnail.sprite = ResourcesLoader.Load<Sprite>(unit.Entity.Skin, ResourcesLoaderType.CommonsMilestoneAssets);
        }
        else
        {
            imageUnitThumbnail.gameObject.SetActive(true);
            imageUnitThumbnail.sprite = ResourcesLoader.Load<Sprite>(unit.Entity.Skin, ResourcesLoaderType.CommonsMilestoneAssets_battle);
            if(imageUnitThumbnail.sprite == null)
            {
                imageUnitThumbnail.sprite = ResourcesLoader.Load<Sprite>(ResourcesLoader.thumb_monster_unknown, ResourcesLoaderType.CommonsMilestoneAssets_battle);
            }
        }
        // The starting tab replaces whatever tab was stored for the previous unit.
        lastTabIndex = startTabIndex;
        SelectCurrentTab();
    }

    /// <summary>
    /// Turns on the toggle for lastTabIndex and builds that tab's content directly.
    /// </summary>
    private void SelectCurrentTab()
    {
        tabPages[lastTabIndex].isOn = true;
        OnTabChanged(lastTabIndex);
    }

    /// <summary>
    /// Returns true as soon as one effect passes willShowEffect. The id list stays empty here, so
    /// no effect counts as a duplicate.
    /// </summary>
    private bool hasEffects()
    {
        List<string> ids = new List<string>();
        for (int u = 0; u < selectedUnit.effects.Count; u++)
        {
            if (willShowEffect(selectedUnit, selectedUnit.effects[u], ref ids))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes comparedValue, the base stat, and appends a colored signed difference when value
    /// differs. When rounding, Floor(x + 0.5) rounds halves up: actual 12.6 and base 10.2 become 13
    /// and 10, giving "10 (+3)" in lime, while actual 8 and base 10 give "10 (-2)" in red. Equal
    /// values show the number alone.
    /// </summary>
    private void setColoredTextNumber(Text text, float value, float comparedValue, bool round = true)
    {
        Color[] colors = new Color[3]{Color.white, Color.green, Color.red};

        if (round)
        {
            value = Mathf.Floor(value + 0.5f);
            comparedValue = Mathf.Floor(comparedValue + 0.5f);
        }
        text.text = comparedValue.ToString("0");

        if (value > comparedValue)
        {
            text.text += "<color=lime> (+" + (value-comparedValue).ToString("0") + ")</color>";
        }
        else if (value < comparedValue)
        {
            text.text += "<color=red> (" + (value-comparedValue).ToString("0") + ")</color>";
        }
    }

    /// <summary>
    /// Toggle callback: plays the tab sound, then rebuilds the list. init reaches OnTabChanged
    /// without playing this sound.
    /// </summary>
    public void OnToggleChanged(int tabIndex)
    {
        SoundManager.sharedManager.sfx.playSound(SoundLayers.SFX, "tap_tab", 1.0f);
        OnTabChanged(tabIndex);
    }

    /// <summary>
    /// Hides the tutorial balloon, clears the spawned list, records the tab, refills the list for
    /// tab 0, 1 or 2, and ends on the stats panel. Any other index just leaves the list empty.
    /// </summary>
    public virtual void OnTabChanged(int tabIndex)
    {
        if (baloonTutorialSkills && baloonTutorialSkills.activeSelf)
        {
            baloonTutorialSkills.gameObject.SetActive(false);
        }
        spawnerSkills.clear();
        lastTabIndex = tabIndex;
        if (tabIndex == 0)
        {
            bool friendlyUnit = selectedUnit.Fraction == Fractions.Player;

            for (int u = 0; u < selectedUnit.Skills.Count; u++)
            {
                // The default icon comes from spritesForSkillIcon by position, so that array needs
                // at least as many entries as the unit has skills. For friendly units it is
                // replaced by their own skill icon when one is found.
                Sprite icon = spritesForSkillIcon[u];
                if (friendlyUnit)
                {
                    Sprite newIcon = SpriteManager.findManagerByNameOrAdd("skills").findSpriteByName(selectedUnit.Skills[u].Icon);
                    if (newIcon)
                    {
                        icon = newIcon;
                    }
                }

                UISkillInfo skill = spawnerSkills.spawn<UISkillInfo>();
                // mod picks the badge in UISkillInfo. For a friendly unit, positions 0, 1 and 2
                // give 1, 3 and 4, and later positions give 3. For other units, position 2 gives 4
                // and every other position gives 0. Mod 4 also selects the super title-bar color.
                skill.init(
                    LocalLang.findTextWithStringId(selectedUnit.Skills[u].Name),
                    LocalLang.findTextWithStringId(selectedUnit.Skills[u].Description),
                    icon,
                    friendlyUnit ? ((u == 2) ? 4 : ((u == 0) ? 1 : 3)) : ((u == 2) ? 4 : 0)
                    );
            }
        }
        else if (tabIndex == 1)
        {
            for (int u = 0; u < selectedUnit.Entity.Perks.Count; u++)
            {
                UISkillInfo skill = spawnerSkills.spawn<UISkillInfo>();
                // Perks always use mod 0, so they show no badge. Their icon is looked up by name
                // in the skills sprite set and may come back null.
                skill.init(
                    LocalLang.findTextWithStringId(selectedUnit.Entity.Perks[u].Name),
                    LocalLang.findTextWithStringId(selectedUnit.Entity.Perks[u].Description),
                    SpriteManager.findManagerByNameOrAdd("skills").findSpriteByName(selectedUnit.Entity.Perks[u].Icon),
                    0
                    );
            }
        }
        else if (tabIndex == 2)
        {
            // Holds the title id plus description id of each effect already listed, so a later
            // effect with the same texts is skipped.
            List<string> ids = new List<string>();
            for (int u = 0; u < selectedUnit.effects.Count; u++)
            {
                if (willShowEffect(selectedUnit, selectedUnit.effects[u], ref ids))
                {
                    UISkillInfo skill = spawnerSkills.spawn<UISkillInfo>();
                    Debug.LogErrorFormat("Effect type: {0} name: {1}\n{2}", selectedUnit.effects[u].effectType, LocalLang.findTextWithStringId(selectedUnit.effects[u].action.getTitleId()), selectedUnit.effects[u].action.ToString());
                    // Persistent actions get the big icon and a live countdown through
                    // setPersistent. Other effects get the small icon from the effects sprite set.
                    PersistentAction action = selectedUnit.effects[u].action.AsPersistentAction;
                    if (action != null)
                    {
                        Sprite icon = null;
                        Sprite mask = null;
                        SpriteManager.findManagerByNameOrAdd("skills").findSpriteAndMaskByName(action.getBigIcon(), out icon, out mask);

                        // Icons missing from the skills set are looked up in the consumables set.
                        if(icon == null)
                        {
                            SpriteManager.findManagerByNameOrAdd("consumables").findSpriteAndMaskByName(action.getBigIcon(), out icon, out mask);
                        }
                        skill.init(
                            LocalLang.findTextWithStringId(action.getTitleId()),
                            LocalLang.GetActionFormatedDescription(action, action.getDescriptionId()),
                            icon,
                            mask,
                            0
                            );
                        skill.setPersistent(selectedUnit.effects[u]);
                        // Recording the id after spawning makes any later matching effect fail
                        // willShowEffect.
                        ids.Add(selectedUnit.effects[u].action.getTitleId() + selectedUnit.effects[u].action.getDescriptionId());
                    }
                    else
                    {
                        Sprite icon = null;
                        Sprite mask = null;
                        SpriteManager.findManagerByNameOrAdd("effects").findSpriteAndMaskByName(selectedUnit.effects[u].action.getSmallIcon(), out icon, out mask);

                        skill.init(
                            LocalLang.findTextWithStringId(selectedUnit.effects[u].action.getTitleId()),
                            LocalLang.findTextWithStringId(selectedUnit.effects[u].action.getDescriptionId()),
                            icon,
                            mask,
                            0
                            );
                        ids.Add(selectedUnit.effects[u].action.getTitleId() + selectedUnit.effects[u].action.getDescriptionId());
                    }
                }
                else
                {
                    Debug.LogErrorFormat("SKIPPING Effect type: {0} name: {1}\n{2}", selectedUnit.effects[u].effectType, LocalLang.findTextWithStringId(selectedUnit.effects[u].action.getTitleId()), selectedUnit.effects[u].action.ToString());
                }
            }
        }

        // Runs for every tab and switches the view to the stats panel.
        showUnitStats();
    }

    /// <summary>
    /// Decides whether an effect is listed. An id already in ids is rejected, and an empty combined
    /// id skips that check. Persistent, rage-effect and perk actions show only while they are not
    /// finished at server time. Of the rest, instant-activation effects always show, caster-applied
    /// effects show only on a unit other than the caster, and every other type is hidden.
    /// </summary>
    private bool willShowEffect(BattleSlotBase unit, Effect effect, ref List<string> ids)
    {
        string id = effect.action.getTitleId() + effect.action.getDescriptionId();
        if (!string.IsNullOrEmpty(id))
        {
            if (ids.Contains(id))
            {
                return false;
            }
        }

        if (effect.action.Type == SkillTypes.Persistent || effect.action.Type == SkillTypes.RageEffect || effect.action.Type == SkillTypes.Perk)
        {
            if (!effect.action.AsPersistentAction.isFinished(PlayerInfo.GetServerTime()))
            {
                return true;
            }
            return false;
        }
        if (effect.effectType == ActionType.ActivateInstantly)
        {
            return true;
        }
        else if (effect.effectType == ActionType.ApplyToCaster && effect.caster != unit)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any click on the panel closes it.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        hideDialog();
    }

    /// <summary>
    /// The unit comes from the static BattlePanelUnitInfo.LastSelectedUnit. If none is set, the
    /// dialog closes itself right after opening.
    /// </summary>
    public override void OnOpenned()
    {
        base.OnOpenned();

        if (BattlePanelUnitInfo.LastSelectedUnit != null)
        {
            init(BattlePanelUnitInfo.LastSelectedUnit);
        }
        else
        {
            hideDialog();
        }
    }
}
