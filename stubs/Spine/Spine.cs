// Stand-in for spine-csharp/spine-unity: a skeleton's AnimationState raises Start, End and Event when the host drives it.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	public Spine.AnimationState state;
}

namespace Spine
{
	public class AnimationState
	{
		public delegate void StartEndDelegate (AnimationState state, int trackIndex);

		public delegate void EventDelegate (AnimationState state, int trackIndex, Event e);

		/// <summary>
		/// Only OnStart, OnEnd and OnEvent raise these here; Spine raises them as tracks play.
		/// </summary>
		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event EventDelegate Event;

		public void OnStart (int trackIndex)
		{
			if (Start != null) {
				Start (this, trackIndex);
			}
		}

		public void OnEnd (int trackIndex)
		{
			if (End != null) {
				End (this, trackIndex);
			}
		}

		public void OnEvent (int trackIndex, Event e)
		{
			if (Event != null) {
				Event (this, trackIndex, e);
			}
		}
	}

	public class Event
	{
		public int Int { get; set; }

		public float Float { get; set; }
	}
}
