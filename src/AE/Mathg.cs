/*
 * Turns 0–255 colour channels into Unity's 0–1 floats.
 */
using UnityEngine;

namespace AE
{
	public static class Mathg
	{
		public static Color ColorIntToFloat (int r, int g, int b, int a)
		{
			return new Color (r / 255f, g / 255f, b / 255f, a / 255f);
		}
	}
}
