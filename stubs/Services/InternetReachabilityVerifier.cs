// Stands in for the Internet Reachability Verifier plug-in: here the server is always reachable.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public static InternetReachabilityVerifier Instance;

	void Awake ()
	{
		Instance = this;
	}
}
