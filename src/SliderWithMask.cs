/*
 * Shows a fill level by resizing a mask image's width to actualValue / maxValue of its width at
 * Awake. The setters only store the values and a clamped ratio and mark the slider dirty, and the
 * next FixedUpdate applies the width once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderWithMask : MonoBehaviour
{

	public Image mask;
	public float maxValue = 1.0f;
	public float actualValue = 1.0f;
	
	private Vector2 originalSizeDelta;
	private RectTransform rectTransform;
	private float ratio = 1.0f; 
	
	bool dirty = true;
	
	void Awake ()
	{
		rectTransform = mask.GetComponent<RectTransform> ();
		originalSizeDelta = rectTransform.sizeDelta;
		
		setValue (actualValue, maxValue);
	}
	
	public void setMaxValue (float aMaxValue)
	{
		maxValue = aMaxValue;
		// Example: actual 30 and max 120 give a ratio of 0.25, so an original width of 200 becomes
		// 50; values above max clamp to full width.
		ratio = Mathf.Clamp01 (actualValue / maxValue);
		dirty = true;
	}
	
	public void setValue (float aActualValue)
	{
		actualValue = aActualValue;
		ratio = Mathf.Clamp01 (actualValue / maxValue);
		dirty = true;
	}
	
	public void setValue (float aActualValue, float aMaxValue)
	{
		maxValue = aMaxValue;
		actualValue = aActualValue;
		ratio = Mathf.Clamp01 (actualValue / maxValue);
		dirty = true;
	}
	
	void FixedUpdate ()
	{
		if (dirty) {
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, originalSizeDelta.x * ratio);
			dirty = false;
		}
	}
}
