/*
 * init passes the icon and mask to the icon's SpriteWithMask and colours the frame by the rarity's
 * number, clamped into rarityColors: with three colours, rarity 5 takes index 2.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Common;

// An item's icon with its count and its rarity's colour.
public class UIInventoryItemHelper : MonoBehaviour
{
	public Image imageIcon;
	public Image imageRarity;
	public Text textCount;
	public Color[] rarityColors;

	public void init (Sprite icon, Sprite mask, int count, Rarity rarity)
	{
		imageIcon.GetComponent<SpriteWithMask> ().setSprites (icon, mask);
		imageRarity.color = rarityColors [Mathf.Clamp ((int)rarity, 0, rarityColors.Length - 1)];
		updateCount (count);
	}

	public void updateCount (int count)
	{
		textCount.text = count.ToString ();
	}
}
