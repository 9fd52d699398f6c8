using UnityEngine;

// Sends a message with an argument to an object after a delay (what Invoke cannot), then removes itself.
public class InvokeDelayed : MonoBehaviour
{
	string methodName;
	object arg;

	public static InvokeDelayed New (GameObject target, string methodName, object arg, float delay)
	{
		InvokeDelayed invoker = target.AddComponent<InvokeDelayed> ();
		invoker.methodName = methodName;
		invoker.arg = arg;
		invoker.Invoke ("Send", delay);
		return invoker;
	}

	void Send ()
	{
		gameObject.SendMessage (methodName, arg);
		Destroy (this);
	}
}
