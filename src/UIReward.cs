/*
 * Reward cell that shows an item's icon, looked up by name across all sprite managers, and its
 * count as text.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Database.StaticTables;

public class UIReward : MonoBehaviour
{
	
	public Image imageIcon;
	public Text textCount;
	
	public void init (InventoryItemInfo item)
	{
		imageIcon.sprite = SpriteManager.findSpriteInAll (item.icon);
		textCount.text = item.itemCount.ToString ();
	}
}
