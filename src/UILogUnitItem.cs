/*
 * Displays a battle unit's or an item's icon in log rows and can mark it dead, picking the sprite
 * manager by kind.
 */
using UnityEngine;
using UnityEngine.UI;


using Saga;
using Saga.Database;
using SagaUnity;
using Saga.Common;
using Saga.Database.Entities;

public class UILogUnitItem : MonoBehaviour 
{
	public Image imageIcon;
	
	public Image imageDead;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void setItem(InventoryItemInfo item)
	{
		if(item != null)
		{
			// A null item leaves the current icon as it is.
			imageIcon.sprite = SpriteManager.findManagerByName("consumables").findSpriteByName(item.icon);
		}
	}

	public void setUnit(BattleSlotBase unit)
	{
		if(unit && unit.Entity != null)
		{
			// Heroes use the characters sprites and enemies the monster thumbnails; any other
			// fraction keeps the existing icon.
			if(unit.Fraction == Fractions.Heroes)
			{
				imageIcon.sprite = SpriteManager.findManagerByName("characters").findSpriteByName(unit.Entity.Skin);
			}
			else
				if(unit.Fraction == Fractions.Enemies)
			{
				imageIcon.sprite = SpriteManager.findManagerByName("monsters-thumbnails").findSpriteByName(unit.Entity.Skin);
			}
		}
	}

	public void setDead()
	{
		// Rows with no dead marker assigned ignore the call.
		if(imageDead)
		{
			imageDead.gameObject.SetActive(true);
		}
	}

}
