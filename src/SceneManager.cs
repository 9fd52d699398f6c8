// Changes the game's scene, handing the next scene the data it is given.
public class SceneManager
{
	public static SceneManager sharedManager = new SceneManager ();

	/// <summary>The data of the last scene change, for the scene it loaded.</summary>
	public object sceneData;

	public void changeScene (string sceneName, object data = null)
	{
		sceneData = data;
		UnityEngine.SceneManagement.SceneManager.LoadScene (sceneName);
	}

	/// <summary>Shows the loading screen over the scene that is left, then changes scene.</summary>
	public void changeSceneAsync (string sceneName, object data = null)
	{
		if (LoadingScreen.Instance) {
			LoadingScreen.Instance.Show (LoadingScreen.Mode.White, LoadingScreen.TransitionMode.FadeIn);
		}
		changeScene (sceneName, data);
	}
}
