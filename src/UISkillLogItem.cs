/*
 * One icon in the skill log strip that records what a log entry stands for and opens the matching
 * detail panel when clicked. Each initWith method sets type, stores its data and picks the frame
 * colour and icon. showDesc then branches on type: it fills the description panel with a
 * target-to-actions list, or the effects panel with a caster-to-target list. Press and release are
 * also sent up the hierarchy as messages.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Saga;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;
using SagaUnity;

public class UISkillLogItem : MonoBehaviour, IPointerDownHandler , IPointerUpHandler, IPointerClickHandler 
{
	/// <summary>
	/// Caster, Loot and TurnChanged entries open only the fade in showDesc.
	/// </summary>
	public enum DetailType
	{
		Skill,
		Caster,
		Loot,
		Item,
		Effects,
		TurnChanged
	}

	public Image imageFrame;
	public Image imageSkillIcon;

	public Image imageKilled;

	public UISkillLogPanel panel;

	public Sprite spriteOnError;
	public Sprite spriteEffects;
	public Sprite spriteConditionalEffects;
	public Sprite spriteTurnChanged;

	public DetailType type;

	BattleSlotBase caster;
	BattleSlotBase target;
	SkillInfo skill;
	InventoryItemInfo item;
	bool missed;

	ActionCondition savedCondition;

	/// <summary>
	/// Both lists start empty. The init calls replace them with the panel's lists, and the list for
	/// a missed skill is null.
	/// </summary>
	UISkillLogPanel.BattleSlotActionsList battleSlotActionsList = new UISkillLogPanel.BattleSlotActionsList();
	UISkillLogPanel.BattleCasterTargetActionsList battleCasterTargetActionsList = new UISkillLogPanel.BattleCasterTargetActionsList();

	public void initWithCasterTargetAndSkill(BattleSlotBase acaster, BattleSlotBase atarget, SkillInfo aSkill, bool missed, UISkillLogPanel.BattleSlotActionsList alist)
	{
		type = DetailType.Skill;

		caster = acaster;
		target = atarget;

		skill = aSkill;

		battleSlotActionsList = alist;

		// Enemy casters get a red frame; heroes and a null caster get cyan.
		if(acaster && acaster.Relation == Relation.Enemy)
		{
			imageFrame.color = Color.red;
		}
		else
		{
			imageFrame.color = Color.cyan;
		}

		imageSkillIcon.sprite = SpriteManager.findManagerByName("skills").findSpriteByName(aSkill.Icon);

		if(imageSkillIcon.sprite == null)
		{
			imageSkillIcon.sprite = spriteOnError;
		}

		// imageKilled is shown for a missed skill, not for a kill.
		imageKilled.gameObject.SetActive(missed);
	}
	
	public void initWithEffects(UISkillLogPanel.BattleCasterTargetActionsList alist, ActionCondition ac)
	{
		type = DetailType.Effects;
		
		battleCasterTargetActionsList = alist;

		savedCondition = ac;

		imageFrame.color = Color.white;
		
		// Entries with a condition get the conditional-effects icon.
		imageSkillIcon.sprite = ac != null ? spriteConditionalEffects : spriteEffects;

		imageKilled.gameObject.SetActive(false);

		transform.localPosition = Vector3.zero;
	}

	public void initWithTargetAndItemSkill(BattleSlotBase atarget, SkillInfo aitem, UISkillLogPanel.BattleSlotActionsList alist)
	{
		type = DetailType.Item;

		target = atarget;
		
		skill = aitem;

		// The item is read from the skill's _userData, and item.icon is used next, so the skill
		// must carry an InventoryItemInfo.
		item = skill._userData as InventoryItemInfo;

		battleSlotActionsList = alist;

		imageFrame.color = Color.cyan;

		imageSkillIcon.sprite = SpriteManager.findManagerByName("consumables").findSpriteByName(item.icon);

		if(imageSkillIcon.sprite == null)
		{
			imageSkillIcon.sprite = spriteOnError;
		}

		transform.localPosition = Vector3.zero;

		imageKilled.gameObject.SetActive(false);
	}

	public void initWithTurnChanged(Relation relation)
	{
		type = DetailType.TurnChanged;

		// Hero turns are cyan and all other turns red, matching the skill-entry frame colours.
		imageFrame.color = (relation == Relation.Hero) ? Color.cyan : Color.red;

		imageSkillIcon.sprite = spriteTurnChanged;
		
		imageKilled.gameObject.SetActive(false);
	}

	public void showDesc()
	{
		if(type == DetailType.Item)
		{
			panel.imageFade.gameObject.SetActive(true);
			panel.panelEffects.gameObject.SetActive(false);
			panel.panelDescription.gameObject.SetActive(true);

			// Item and skill entries both fill the description panel with their localised name and
			// text plus the per-target actions recorded for the cast.
			panel.panelDescription.init(LocalLang.findTextWithStringIdEx(item.name, " "), 
			                            LocalLang.findTextWithStringId(item.description), 
			                            battleSlotActionsList);
		}
		else
			if(type == DetailType.Skill)
		{
			panel.imageFade.gameObject.SetActive(true);
			panel.panelEffects.gameObject.SetActive(false);
			panel.panelDescription.gameObject.SetActive(true);

			panel.panelDescription.init(LocalLang.findTextWithStringIdEx(skill.Name, " "), 
			                            LocalLang.findTextWithStringId(skill.Description),
			                            battleSlotActionsList);
		}
		else
			if(type == DetailType.Effects)
		{
			panel.imageFade.gameObject.SetActive(true);
			panel.panelDescription.gameObject.SetActive(false);
			panel.panelEffects.gameObject.SetActive(true);

			panel.panelEffects.init(battleCasterTargetActionsList);
		}
		else
		{
			panel.imageFade.gameObject.SetActive(true);
			panel.panelEffects.gameObject.SetActive(false);
			panel.panelDescription.gameObject.SetActive(false);
		}
	}

	public void hideDesc()
	{
		panel.hideDesc();
	}


	public void OnPushed()
	{
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		// DontRequireReceiver stops an error from being logged when no parent handles the message.
		gameObject.SendMessageUpwards("OnActionItemPushed", SendMessageOptions.DontRequireReceiver);
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		gameObject.SendMessageUpwards("OnActionItemReleased", SendMessageOptions.DontRequireReceiver);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		showDesc();
	}
}
