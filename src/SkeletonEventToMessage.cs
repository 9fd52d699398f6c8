/*
 * Forwards matching Spine animation events as a SendMessage call to receiver with the method name
 * in message. An event matches when its Int equals eventInt and, unless eventFloat is -1, its
 * Float equals eventFloat exactly. Subscription retries every 0.01 seconds until the state exists.
 */
using UnityEngine;
using Spine;

[RequireComponent (typeof(SkeletonAnimation))]
public class SkeletonEventToMessage : MonoBehaviour
{
	
	public int eventInt = 0;
	
	public float eventFloat = 0;
	
	public string message;
	
	public GameObject receiver;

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
		if (e.Int == this.eventInt) {
			if (eventFloat != -1) {
				if (e.Float == eventFloat) {
					send ();
				}
			} else {
			
				send ();
			}
		}
	}
	
	/// <summary>
	/// Public, so it can also be triggered directly; SendMessage calls the named method on every
	/// component of the receiver.
	/// </summary>
	public void send ()
	{
		receiver.SendMessage (message);
	}
	
	void OnDisable ()
	{
		if (skeletonAnimation && skeletonAnimation.state != null) {
			skeletonAnimation.state.Event -= OnSkeletonAnimationEvent;
		}
	}
}
