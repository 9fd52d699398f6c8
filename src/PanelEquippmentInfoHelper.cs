/*
 * Fills an equipment info panel for one battle item by finding the player's inventory entry whose
 * id matches the equipment's item id, then setting the masked icon and rarity, one stat row per
 * description line, the localized name and a level line. If no entry matches, it only logs an
 * error and the panel keeps its earlier contents.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Database.StaticTables;
using Saga.Common;
using System;
using Saga.Rpc.Calls;
using Saga.Database;

public class PanelEquippmentInfoHelper : MonoBehaviour
{
	public UIEquippmentItemHelper equippmentHelper;
	
	public UISpawner equippmentStats;
	
	public Text textEquippmentName;
	public Text textEquippmentLevel;
	
	public PanelEquippmentInfoHelper init (BattleSlotBase unit, EquippmentInfo equippmentInfo)
	{
		// Both ids are compared through ToString, so matching depends on their text forms; Find
		// returns the first match or null.
		InventoryItemInfo itemInfo = BattleController.Instance.battle.PlayerItems.Find (x => x.Id.ToString () == equippmentInfo.ItemID.ToString ());
		if (itemInfo != null) {
			SpriteSplit spriteSplit = AE.Utils.GetSpriteIconByItemType (itemInfo.icon, RewardItemType.Equipment);
			Sprite spriteMask = spriteSplit.a;
			Sprite spriteRGB = spriteSplit.rgb;
			equippmentHelper.init (spriteRGB, spriteMask, itemInfo.rarity);
			
			equippmentStats.clear ();
			string[] stats = AE.Utils.GetEquipmentDesc (itemInfo);
			foreach (string stat in stats) {
				ItemStatHelper h = equippmentStats.spawn<ItemStatHelper> (true);
				h.init (stat, 0, false);
			}
			
			string equipmentName = LocalLang.findTextWithStringIdEx (itemInfo.name, " ");
			textEquippmentName.text = equipmentName;
			textEquippmentLevel.text = String.Format("LVL {0}", AE.Utils.GetEquipmentLevel(itemInfo));
		} else {
			Debug.LogErrorFormat ("Couldn't find player equippment by id {0}", equippmentInfo.ItemID);
		}
		
		return this;
	}
}
