using UnityEngine;

// Keeps how far the player got in the tutorial, in the user preferences; it lives across scenes.
public class TutorialManager : MonoBehaviour
{
	public static TutorialManager Instance;

	public TutorialStep CurrentStep {
		get { return (TutorialStep)UserPrefs.GetIntByKey (UserPrefsKey.TutorialStep); }
	}

	void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void SkipToStep (TutorialStep step)
	{
		UserPrefs.SetIntWithKey (UserPrefsKey.TutorialStep, (int)step);
		PlayerPrefs.Save ();
	}
}
