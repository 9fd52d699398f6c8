using UnityEngine;
using UnityEngine.UI;

// The scene's loading bar (shown or hidden): its fill moves to the value it is set to at speed per second, or at once.
public class UILoadingBar : MonoBehaviour
{
	public static UILoadingBar current;

	public GameObject bar;
	public Image fill;
	public float speed = 1f;

	float target;

	void Awake ()
	{
		current = this;
		target = fill.fillAmount;
	}

	void OnDestroy ()
	{
		if (current == this) {
			current = null;
		}
	}

	void Update ()
	{
		float step = speed * Time.unscaledDeltaTime;
		fill.fillAmount = Mathf.Clamp (target, fill.fillAmount - step, fill.fillAmount + step);
	}

	public void show ()
	{
		bar.SetActive (true);
	}

	public void hide ()
	{
		bar.SetActive (false);
	}

	public void setValue (float ratio, bool immediate = false)
	{
		target = ratio;
		if (immediate) {
			fill.fillAmount = ratio;
		}
	}
}
