/*
 * Plays an audio source when the Spine skeleton fires an event whose Int equals eventInt and whose
 * Float equals eventFloat, where eventFloat -1 accepts any Float. It subscribes on enable, or
 * through checkState retries every 0.01 seconds until the state exists, and unsubscribes on
 * disable.
 */
using UnityEngine;
using Spine;

[RequireComponent (typeof(SkeletonAnimation))]
public class SkeletonEventToAudio : MonoBehaviour
{
	
	public int eventInt = 0;
	
	public float eventFloat = 0;
	
	public AudioSource audioSource;
	
	private SkeletonAnimation skeletonAnimation;
	
	void OnEnable ()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation> ();
		
		if (skeletonAnimation && skeletonAnimation.state != null) {
			skeletonAnimation.state.Event += OnSkeletonAnimationEvent;
		} else {
			Invoke ("checkState", 0.01f);
		}
	}
	
	void checkState ()
	{
		if (skeletonAnimation && skeletonAnimation.state != null) {
			skeletonAnimation.state.Event += OnSkeletonAnimationEvent;
		} else {
			Invoke ("checkState", 0.01f);
		}
	}
	
	void OnSkeletonAnimationEvent (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		
		Debug.LogFormat ("INT: {0}, FLOAT: {1}, audio : {2}", e.Int, e.Float, audioSource.clip.name);
		
		if (e.Int == this.eventInt) {
			// Example: eventInt 2 with eventFloat -1 plays on every Int 2 event, while eventFloat
			// 0.5 plays only when the event carries Int 2 and exactly Float 0.5.
			if (eventFloat != -1) {
				if (e.Float == eventFloat) {
					play ();
				}
			} else {
				
				play ();
			}
		}
	}

	void play()
	{
		Debug.LogFormat (" ============>>>>>> SkeletonEventToAudio : {0}, eventInt : {1} , eventFloat : {2}", audioSource.clip.name, eventInt, eventFloat);
		audioSource.Play ();
	}
	
	void OnDisable ()
	{
		if (skeletonAnimation && skeletonAnimation.state != null) {
			skeletonAnimation.state.Event -= OnSkeletonAnimationEvent;
		}
	}
}
