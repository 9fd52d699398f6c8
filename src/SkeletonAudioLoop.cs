/*
 * Ties an audio source to a Spine skeleton's animation state, so that playback stops when a track
 * starts and plays when a track ends. The state may not exist yet on enable, so checkState retries
 * every 0.01 seconds until it can subscribe, and OnDisable removes both handlers.
 */
using UnityEngine;
using Spine;

[RequireComponent (typeof(SkeletonAnimation))]
public class SkeletonAudioLoop : MonoBehaviour
{
	
	public AudioSource audioSource;
	
	private SkeletonAnimation skeletonAnimation;
	
	// Use this for initialization
	void OnEnable ()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation> ();
		checkState ();
	}

	/// <summary>
	/// The trackIndex is ignored, so an end on any track starts playback.
	/// </summary>
	void State_End (Spine.AnimationState state, int trackIndex)
	{
		play ();
	}
	
	void State_Start (Spine.AnimationState state, int trackIndex)
	{
		stop ();
	}
	
	void checkState ()
	{
		if (skeletonAnimation && skeletonAnimation.state != null) {
			skeletonAnimation.state.Start += State_Start;
			skeletonAnimation.state.End += State_End;
			this.CancelInvoke ("checkState");
		} else {
			Invoke ("checkState", 0.01f);
		}
	}
	
	void play ()
	{
		Debug.LogErrorFormat ("Playing clip: {0}", audioSource.clip.name);
		audioSource.Play ();
	}

	void stop ()
	{
		Debug.LogErrorFormat ("Stopping clip: {0}", audioSource.clip.name);
		audioSource.Stop ();
	}
	
	void OnDisable ()
	{
		if (skeletonAnimation && skeletonAnimation.state != null) {
			skeletonAnimation.state.Start -= State_Start;
			skeletonAnimation.state.End -= State_End;
			this.CancelInvoke ("checkState");
		}
	}
}
