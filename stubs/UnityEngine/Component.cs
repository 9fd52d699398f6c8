// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (Invoke, InvokeRepeating, print).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go.transform; } }

		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T> ()
		{
			return go.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return go.GetComponentInChildren<T> ();
		}

		public T GetComponentInParent<T> ()
		{
			return go.GetComponentInParent<T> ();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled != value) {
					isEnabled = value;
					StandIn.EnabledChanged (this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal class Invocation
		{
			public string methodName;
			public float time;
			public float repeatRate;
		}

		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal List<Invocation> invocations = new List<Invocation> ();

		/// <summary>
		/// Invoke and InvokeRepeating only queue the call here; Unity calls the method itself after
		/// time seconds, then every repeatRate.
		/// </summary>
		public void Invoke (string methodName, float time)
		{
			invocations.Add (new Invocation { methodName = methodName, time = time, repeatRate = -1 });
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			invocations.Add (new Invocation { methodName = methodName, time = time, repeatRate = repeatRate });
		}

		public void CancelInvoke (string methodName)
		{
			invocations.RemoveAll (i => i.methodName == methodName);
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}
}
