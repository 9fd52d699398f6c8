/*
 * Scripted battle exit: startFadeOut resets and shows a black image, calls play(1) on this
 * object's UnitAudioCollection and sets the enemy's turn, then Update raises the image's alpha
 * from 0 to 1 over totalTime. Once fully opaque, the tutorial skips ahead and the battle exits as
 * not won.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Common;

public class ScriptedBossFadeOut : MonoBehaviour
{
	
	public Image imageToFadeOut;

	public float totalTime = 1.0f;
	
	float elapsedTime = 0.0f;
	
	bool isFading = false;
	
	// Use this for initialization
	void Start ()
	{
	    // Drawing the image's canvas through the battle camera at sorting order 100 puts the fade
	    // in front of the battle view.
	    imageToFadeOut.canvas.renderMode = RenderMode.ScreenSpaceCamera;
	    imageToFadeOut.canvas.worldCamera = SceneBattle.self.battleHelper.battleCamera;
	    imageToFadeOut.canvas.planeDistance = -5f;
		imageToFadeOut.canvas.sortingOrder = 100;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isFading) {
			elapsedTime += Time.deltaTime;
			float ratio = Mathf.Clamp01 (elapsedTime / totalTime);
			imageToFadeOut.color = new Color (0.0f, 0.0f, 0.0f, ratio);
			if (ratio == 1.0f) {
				isFading = false;
				OnFadeOutEnded ();
			}
		}
	}
	
	public void startFadeOut ()
	{
		elapsedTime = 0.0f;
		imageToFadeOut.color = new Color (0.0f, 0.0f, 0.0f, 0.0f);
		imageToFadeOut.gameObject.SetActive (true);
		isFading = true;
		
		this.GetComponent<UnitAudioCollection> ().play (1);
		BattleController.Instance.battlePanel.setTurn (Relation.Enemy);
	}

	void OnFadeOutEnded()
	{
		TutorialManager.Instance.SkipToStep (TutorialStep.ToBattleScene);
		SceneBattle.self.Exit (SceneBattle.ExitMode.NOT_WIN);
	}
}
