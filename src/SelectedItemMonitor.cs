/*
 * Swaps a button's image to the selected consumable's icon while an item is selected, and restores
 * the sprite it had at Start on deselection, through the battle handler's selection events.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedItemMonitor : MonoBehaviour
{	
	public Image buttonItemImage;
	
	[HideInInspector]
	public Sprite buttonItemImageSprite;
	
	void Start()
	{
		buttonItemImageSprite = buttonItemImage.sprite;
		
		BattleHandler.Instance.OnItemSelected += Instance_OnItemSelected;
		BattleHandler.Instance.OnItemDeselected += Instance_OnItemDeselected;
	}
	
	void OnDestroy()
	{
		// Unsubscribing here stops the handler from calling into a destroyed component.
		BattleHandler.Instance.OnItemSelected -= Instance_OnItemSelected;
		BattleHandler.Instance.OnItemDeselected -= Instance_OnItemDeselected;
	}
	
	void Instance_OnItemDeselected (InventoryItemInfo item)
	{
		buttonItemImage.sprite = buttonItemImageSprite;
	}
	
	void Instance_OnItemSelected (InventoryItemInfo item)
	{
		buttonItemImage.sprite = SpriteManager.findManagerByName("consumables").findSpriteByName(item.icon);
	}
	
}
