using UnityEngine;

// The game's balance data as the server last sent it, kept on the device.
public class BalanceFile
{
	static BalanceFile instance;

	AEJSON.JSONArray data;

	public static BalanceFile Instance {
		get {
			if (instance == null) {
				instance = new BalanceFile ();
			}
			return instance;
		}
	}

	public void Update (AEJSON.JSONArray data)
	{
		this.data = data;
	}

	public void Save ()
	{
		PlayerPrefs.SetString ("balance", data.ToString ());
		PlayerPrefs.Save ();
	}
}
