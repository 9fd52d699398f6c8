using System;
using System.Collections.Generic;
using UnityEngine;

namespace AE
{
	// Runs delayed actions: each is called once its delay has passed, then every frame while it returns true.
	public class TweenEngine : MonoBehaviour
	{
		class Delayed
		{
			public Func<bool> action;
			public float delay;
		}

		static TweenEngine instance;

		List<Delayed> running = new List<Delayed> ();

		public static TweenEngine Instance {
			get {
				if (!instance) {
					GameObject go = new GameObject ("TweenEngine");
					DontDestroyOnLoad (go);
					instance = go.AddComponent<TweenEngine> ();
				}
				return instance;
			}
		}

		public void InvokeDelayed (Func<bool> action, float delay)
		{
			running.Add (new Delayed { action = action, delay = delay });
		}

		void Update ()
		{
			foreach (Delayed delayed in running.ToArray ()) {
				delayed.delay -= Time.deltaTime;
				if (delayed.delay <= 0 && !delayed.action ()) {
					running.Remove (delayed);
				}
			}
		}
	}
}
