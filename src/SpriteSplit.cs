using UnityEngine;

// An icon as its colour sprite and its alpha mask sprite.
public class SpriteSplit
{
	public Sprite rgb;
	public Sprite a;
}
