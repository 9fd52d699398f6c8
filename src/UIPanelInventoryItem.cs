/*
 * One inventory row: it shows the icon, count, title and description through its helper and
 * reports clicks to the owning UIPanelInventory. Pressing shrinks the icon to 90%, and releasing
 * restores the scale saved on press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Saga;
using Saga.Database;
using Saga.Common;
using Saga.Database.Entities;
using SagaBL;

public class UIPanelInventoryItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ISelectHandler
{
	public UIInventoryItemHelper helperItem;

	public Text textTitle;
	public Text textDescription;

	public InventoryItemInfo	item;
	public UIPanelInventory		panelInventory;

	Vector3 savedScale;

	public void init(Sprite iconSprite, Sprite iconSpriteMask, int cnt, string title, string description)
	{
		// Rarity.Unknown is passed when the caller gives no rarity.
		helperItem.init(iconSprite, iconSpriteMask, cnt, Rarity.Unknown);

		textTitle.text = title;
		textDescription.text = description;
	}

	
	public void init(Sprite iconSprite, Sprite iconSpriteMask, int cnt, Rarity rarity, string title, string description)
	{
		helperItem.init(iconSprite, iconSpriteMask, cnt, rarity);
		
		textTitle.text = title;
		textDescription.text = description;
	}

	public void updateCount(int cnt)
	{
		helperItem.updateCount(cnt);
	}

	public void OnSelect (BaseEventData eventData)
	{
	}
	
	public void OnPointerClick (PointerEventData eventData)
	{
		// A click is forwarded only when the row has a Selectable that is interactable; otherwise
		// it is ignored.
		if(GetComponent<Selectable>() && GetComponent<Selectable>().interactable)
		{
			panelInventory.OnItemSelected(this);
		}
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		savedScale = helperItem.transform.localScale;
		helperItem.transform.localScale = helperItem.transform.localScale * 0.9f;
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		helperItem.transform.localScale = savedScale;
	}

}
