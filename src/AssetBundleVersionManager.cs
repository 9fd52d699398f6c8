/*
 * Holds the server's bundle-to-version map in memory and each local bundle version in PlayerPrefs
 * under "asset_bundle_" plus the bundle number.
 */
using System.Collections.Generic;
using UnityEngine;

// The asset-bundle versions the server offers and those the device holds.
public class AssetBundleVersionManager
{
	static AssetBundleVersionManager instance;

	public Dictionary<int, int> server = new Dictionary<int, int> ();

	public static AssetBundleVersionManager Instance {
		get {
			if (instance == null) {
				instance = new AssetBundleVersionManager ();
			}
			return instance;
		}
	}

	public void ServerUpdate (Dictionary<int, int> versions)
	{
		// The new map replaces the old one entirely; it is not merged.
		server = versions;
	}

	public int LocalVersion (int bundle)
	{
		// A bundle with no stored key yields PlayerPrefs' default of 0.
		return PlayerPrefs.GetInt ("asset_bundle_" + bundle);
	}

	public void SetLocalVersion (int bundle, int version)
	{
		PlayerPrefs.SetInt ("asset_bundle_" + bundle, version);
		PlayerPrefs.Save ();
	}
}
