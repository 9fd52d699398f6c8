using UnityEngine;

// The screen that covers a scene while it loads: Show and Hide fade it in and out over fadeTime.
public class LoadingScreen : MonoBehaviour
{
	public enum Mode
	{
		White,
	}

	public enum TransitionMode
	{
		FadeIn,
		FadeOut,
	}

	public static LoadingScreen Instance;
	public static float fadeTime = 0.5f;

	public CanvasGroup screen;
	public GameObject updateRequired;

	float target;

	void Awake ()
	{
		Instance = this;
		target = screen.alpha;
	}

	void OnDestroy ()
	{
		if (Instance == this) {
			Instance = null;
		}
	}

	void Update ()
	{
		float step = Time.unscaledDeltaTime / fadeTime;
		screen.alpha = Mathf.Clamp (target, screen.alpha - step, screen.alpha + step);
	}

	public void Show (Mode mode, TransitionMode transition)
	{
		target = 1f;
	}

	public void Hide ()
	{
		target = 0f;
	}

	public void Hide (Mode mode, TransitionMode transition)
	{
		Hide ();
	}

	public void ShowUpdateRequired ()
	{
		updateRequired.SetActive (true);
		Show (Mode.White, TransitionMode.FadeIn);
	}
}
