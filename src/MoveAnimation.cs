/*
 * Moves an object in a straight line from one point to another over a duration, then removes
 * itself and leaves the object at the end point.
 */
using UnityEngine;

// Moves its object from one position to another over a time, then leaves it there.
public class MoveAnimation : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration;
	float elapsed;

	/// <summary>
	/// Reuses the object's existing animation and restarts it, so the object jumps to from at once.
	/// </summary>
	public static MoveAnimation CreateOrAdd (GameObject target, Vector3 from, Vector3 to, float duration)
	{
		MoveAnimation animation = target.GetComponent<MoveAnimation> ();
		if (animation == null) {
			animation = target.AddComponent<MoveAnimation> ();
		}
		animation.from = from;
		animation.to = to;
		animation.duration = duration;
		animation.elapsed = 0;
		target.transform.position = from;
		return animation;
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		// Zero or negative duration ends in the first frame; duration 2 at elapsed 0.5 gives t
		// 0.25.
		float t = duration > 0 ? Mathf.Clamp01 (elapsed / duration) : 1;
		transform.position = from + (to - from) * t;
		if (t >= 1) {
			Destroy (this);
		}
	}
}
