/*
 * Connects to AppWarp on start, using the current UTC tick count as the user name unless the
 * AppWarpConnection on the same object is already connected. It opens the "popUpMatchMaking"
 * dialog on F2 and disconnects on destroy.
 */
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using System;

public class Matchmaker : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AppWarpConnection appWarp = GetComponent<AppWarpConnection>();
		if (appWarp.IsConnected)
			Con_OnConnected(true);
		else
			appWarp.Connect( System.DateTime.UtcNow.Ticks.ToString(), Con_OnConnected );
	}

	void Con_OnConnected(bool success)
	{
	}

	void Update()
	{
        if (Input.GetKeyUp(KeyCode.F2))
        {
            GetComponent<PanelManager>().showDialog("popUpMatchMaking");
        }
	}

	void OnDestroy()
	{
		if ((AppWarpConnection.Instance) && (AppWarpConnection.Instance.IsConnected))
		{
			AppWarpConnection.Instance.Disconnect();
		}
	}

}
