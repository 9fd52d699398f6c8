using UnityEngine;
using UnityEngine.UI;

// A bar filled to its progress (0 to 1).
public class AEProgressBar : MonoBehaviour
{
	public Image fill;

	public float Progress {
		get { return fill.fillAmount; }
		set { fill.fillAmount = Mathf.Clamp01 (value); }
	}
}
