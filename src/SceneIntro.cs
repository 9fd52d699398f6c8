/*
 * Plays a sequence of canvas-group frames, fading each in and out over timePerFrame seconds of
 * unscaled time, then loads the login scene after the last one.
 */
using UnityEngine;

public class SceneIntro : IScene
{
	public CanvasGroup[] frames;

	public float timePerFrame;

	float timePerFrameElapsed;

	int currentFrameIndex;

    public float clamp = 5f;

	public override void initDelayed()
	{
		base.initDelayed();

		timePerFrameElapsed = 0f;
		currentFrameIndex = 0;
	}

	public override void update()
	{
		base.update();

		if (currentFrameIndex < frames.Length)
		{
			timePerFrameElapsed += Time.unscaledDeltaTime;

			float normalizedProgress = Mathf.Clamp01(timePerFrameElapsed / timePerFrame);

			// With clamp at 5, alpha reaches 1 once sin exceeds 0.2, so a frame fades in over
			// about the first 6.4% of its time and fades out over the last 6.4%.
			frames[currentFrameIndex].alpha = Mathf.Clamp01( Mathf.Sin( Mathf.PI * normalizedProgress)*clamp); // 0 -> 1 -> 0
			
			if (normalizedProgress == 1)
			{
				currentFrameIndex++;
				timePerFrameElapsed = 0;

				if (currentFrameIndex >= frames.Length)
				{
					SceneManager.sharedManager.changeSceneAsync(SceneIDs.Login);
				}
			}
		}
	}
}
