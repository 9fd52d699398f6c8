using UnityEngine;
using UnityEngine.UI;

// An image drawn from a colour sprite and a separate alpha mask sprite.
[RequireComponent (typeof(Image))]
public class SpriteWithMask : MonoBehaviour
{
	public Sprite mask;

	public void setSprites (Sprite sprite, Sprite mask)
	{
		GetComponent<Image> ().sprite = sprite;
		this.mask = mask;
	}
}
