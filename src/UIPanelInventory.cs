/*
 * Lists the player's consumables in a battle dialog, one spawned row each, and keeps the counts in
 * step with item use. Opening the dialog rebuilds the list from the battle's PlayerItems. Choosing
 * a row plays a click, then after a short delay hands the item to BattleController and closes the
 * dialog. When BattleHandler reports the item used, the row's count drops or the row is removed.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using Saga;
using Saga.Database;
using Saga.Common;
using Saga.Database.Entities;

public class UIPanelInventory : PanelDialog 
{

	public UISpawner spawnerPanelsItems;
	
	public UnityEngine.UI.Button buttonClose;
	
	InventoryItemInfoList items;

	public GameObject noPotions;

	public void init(InventoryItemInfoList theItems)
	{
		// Removing the handler before adding it keeps a single subscription, since init runs on
		// every open.
		BattleHandler.Instance.OnItemUsed -= OnItemUsed;
		BattleHandler.Instance.OnItemUsed += OnItemUsed;
		
		items = new InventoryItemInfoList();
		// Only consumables get rows.
		items.AddRange(theItems.FindAll(x=>x.itemType == RewardItemType.Consumable));

		spawnerPanelsItems.clear();

		bool isThAnyItem = false;

		foreach (var item in items)
		{
			var panelItem = spawnerPanelsItems.spawn<UIPanelInventoryItem>(true);

			if(panelItem)
			{
				Sprite iconSprite = null;
				Sprite iconSpriteMask = null;

				SpriteManager.Consumables.findSpriteAndMaskByName(item.icon, out iconSprite, out iconSpriteMask);
				
				panelItem.panelInventory = this;

				panelItem.item = item;

				panelItem.init(iconSprite,
				               iconSpriteMask,
				               item.itemCount, 
				               LocalLang.findTextWithStringId(item.name), 
				               LocalLang.findTextWithStringId(item.description));
				isThAnyItem = true;
			}
		}

		noPotions.SetActive(!isThAnyItem);
	}

	void OnItemUsed(InventoryItemInfo item, BattleSlotBase target)
	{
		// hideDialogAuto stores the row on the item. An item used without going through this
		// dialog has no row and is ignored.
		UIPanelInventoryItem panelItem = item._userData as UIPanelInventoryItem;

		if(panelItem && BattleController.Instance)
		{
			BattleController.Instance.battle.ItemsUsed.AddItem(item.itemID, 1);
			item.itemCount--;

			// At zero the item leaves the battle's inventory and its row is despawned; otherwise
			// only the shown count changes.
			if(item.itemCount <= 0)
			{
				BattleController.Instance.battle.PlayerItems.Remove(item);
				spawnerPanelsItems.remove(panelItem.gameObject);
			}
			else
			{
				panelItem.updateCount(item.itemCount);
			}
		}
	}

	public override void OnClosed ()
	{
		base.OnClosed ();
	}

	public override void OnOpenned ()
	{
		if(BattleController.Instance && BattleController.Instance.battle != null)
		{
			init(BattleController.Instance.battle.PlayerItems);
		}

		base.OnOpenned ();
	}

	public void OnItemSelected(UIPanelInventoryItem item)
	{
		SoundManager.sharedManager.sfx.playSound(SoundLayers.Interface, "menu_click_1", 1f);
		// hideDialogAuto is invoked by name, so renaming it breaks the delayed call.
		InvokeDelayed.New(gameObject, "hideDialogAuto", item, 0.05f);
	}

	public void  hideDialogAuto(object it)
	{
		UIPanelInventoryItem item = (UIPanelInventoryItem)it;

		if(BattleController.Instance)
		{
			item.item._userData = item;
			BattleController.Instance.SelectItem(item.item);
		}

		hideDialog();
	}
}
