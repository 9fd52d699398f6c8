/*
 * Countdown advanced by calls to update, which subtract dt from timeElapsed, so it holds the time
 * remaining. start sets that time, and reaching zero sets finished and calls stop. Each change
 * raises its optional event.
 */
using UnityEngine;
using AE.UI;

namespace TriggerSystem {
	public class CountdownTimer {

		public delegate void OnTimerStartedDelegate (float seconds);
		public event OnTimerStartedDelegate OnTimerStartedCallback;
		
		public delegate void OnTimerEndedDelegate ();
		public event OnTimerEndedDelegate OnTimerEndedCallback;
		
		public delegate void OnTimerPausedDelegate (bool value);
		public event OnTimerPausedDelegate OnTimerPausedCallback;
		
		public float timeElapsed;
		public bool started, paused, finished;

		public void start (float value) {
			started = true;
			finished = false;
			timeElapsed = value;
		
			if (OnTimerStartedCallback != null) {
				OnTimerStartedCallback(value);
			}
		}
		
		public void stop () {
			started = false;
			timeElapsed = 0f;
			
			if (OnTimerEndedCallback != null) {
				OnTimerEndedCallback();
			}
		}
		
		public void pause () {
			paused = true;
			if (OnTimerPausedCallback != null) {
				OnTimerPausedCallback(paused);
			}
		}
		
		public void resume () {
			paused = false;
			if (OnTimerPausedCallback != null) {
				OnTimerPausedCallback(paused);
			}
		}
		
		public void update (float dt) {
			if (started && ! paused) {
				timeElapsed -= dt;
				// E.g. start(2) then update(0.5) four times reaches 0, sets finished and stops;
				// finished stays true until the next start.
				if (timeElapsed <= 0f) {
					finished = true;
					stop();
				}
			}
		}

	}
}
