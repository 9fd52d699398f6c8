using UnityEngine;

// The battle scene, run by its battle graph; when the battle is left the map follows, handed how it was left.
public class SceneBattle : FlowgraphScene
{
	public enum ExitMode
	{
		Normal,
		NOT_WIN
	}

	public static SceneBattle self;

	public BattleHelper battleHelper;

	void Awake ()
	{
		self = this;
	}

	public void Exit (ExitMode mode)
	{
		SceneManager.sharedManager.changeSceneAsync (SceneIDs.Map, mode);
	}
}
