/*
 * Shows a numeric string as a row of spawned Image sprites, one per digit or dot, and rebuilds
 * only when the string changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIText : UISpawner
{
	// string representation
	public string text;

	// char representation
	public Sprite[] sprites;


	public Color color = Color.white;

	string lastStringValue;

	void Awake()
	{
		setValue(text);
	}

	public void setValue(string value)
	{
		if (value != lastStringValue)
		{
			clear();
			for (int c = 0; c < value.Length; c++)
			{
				char v = value[c];
				if (v == '.')
				{
					Image img = spawn<Image>();
					img.color = color;
					img.sprite = sprites[10];
				}
				else
				{
					// Subtracting 48 maps '0'..'9' to sprites 0..9, ':' gives 10 and shares the
					// dot's sprite, and other characters are skipped, so "12.5" shows sprites 1,
					// 2, 10, 5.
					int n = (int)v - 48;
					if (n >= 0 && n <= 10)
					{
						Image img = spawn<Image>();
						img.color = color;
						img.sprite = sprites[n];
					}
				}
			}

			lastStringValue = value;
		}
	}

	public void setValue(float value)
	{
		// The invariant "F" format gives two decimals with a '.' separator, e.g. 3.14159 becomes
		// "3.14".
		setValue(value.ToString("F", System.Globalization.CultureInfo.InvariantCulture));
	}

	public void setValue(int value)
	{
		setValue(value.ToString());
	}
}
