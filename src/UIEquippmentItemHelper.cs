/*
 * Equipment slot widget. init with sprites shows the masked icon and tints the rarity frame, and
 * the parameterless init hides both. A click sends OnPushedEquippmentItem with idxToSend to an
 * optional target object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Saga.Common;

public class UIEquippmentItemHelper : MonoBehaviour, IPointerClickHandler
{
	public Image imageIcon;
	public Image imageRarity;
	public Image imageSelected;
	public Color[] rarityColors;
	
	public GameObject sendMessageClicked;
	public int idxToSend;
	
	public void init (Sprite icon, Sprite mask, Rarity rarity)
	{
		imageIcon.enabled = true;
		SpriteWithMask swm = imageIcon.GetComponent<SpriteWithMask> ();
		swm.setSprites (icon, mask);
		imageRarity.enabled = true;
		// The rarity's integer value is clamped into the colour array, so a rarity past the end
		// reuses the last colour.
		imageRarity.color = rarityColors [Mathf.Clamp ((int)rarity, 0, rarityColors.Length - 1)];
	}
	
	public void init ()
	{
		imageIcon.enabled = false;
		imageRarity.enabled = false;
	}
	
	public void OnPointerClick (PointerEventData eventData)
	{
		if (sendMessageClicked) {
			sendMessageClicked.SendMessage ("OnPushedEquippmentItem", idxToSend);
		}
	}
	
	public void setSelected (bool value)
	{
		imageSelected.gameObject.SetActive (value);
	}
}
