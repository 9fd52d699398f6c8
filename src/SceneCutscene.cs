using UnityEngine;

// The scene that plays the cutscene its data names (the child of that name), then goes on to the next scene with its data.
public class SceneCutscene : IScene
{
	public class SceneCutsceneData
	{
		public string nextSceneName;
		public object nextSceneData;
		public string cutsceneName;
	}

	public GameObject[] cutscenes;
	public float duration = 5f;

	SceneCutsceneData data;
	float elapsed;

	public override void init ()
	{
		base.init ();
		data = (SceneCutsceneData)SceneManager.sharedManager.sceneData;
		foreach (GameObject cutscene in cutscenes) {
			cutscene.SetActive (cutscene.name == data.cutsceneName);
		}
	}

	public override void update ()
	{
		base.update ();
		elapsed += Time.deltaTime;
		if (data != null && elapsed >= duration) {
			SceneManager.sharedManager.changeSceneAsync (data.nextSceneName, data.nextSceneData);
			data = null;
		}
	}
}
