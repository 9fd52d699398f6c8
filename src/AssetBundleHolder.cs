/*
 * Downloads, one per frame, each asset bundle whose server version is newer than the device's, and
 * records each new version in AssetBundleVersionManager. Sync's callbacks report start, progress,
 * the first error and completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Brings the device's asset bundles up to the server's versions, one bundle a frame.
public class AssetBundleHolder : MonoBehaviour
{
	public static AssetBundleHolder Instance;

	List<int> pending;
	int total;
	Action<string, float> onProgress;
	Action<string> onError;
	Action onComplete;

	void Awake ()
	{
		Instance = this;
	}

	public void Sync (Action onStart, Action<string, float> onProgress, Action<string> onError, Action onComplete)
	{
		AssetBundleVersionManager versions = AssetBundleVersionManager.Instance;
		// A bundle never stored locally reads as version 0, so any positive server version counts
		// as behind.
		pending = versions.server.Keys.Where (b => versions.LocalVersion (b) < versions.server [b]).ToList ();
		total = pending.Count;
		this.onProgress = onProgress;
		this.onError = onError;
		this.onComplete = onComplete;
		onStart ();
	}

	public void Stop ()
	{
		pending = null;
	}

	void Update ()
	{
		if (pending == null) {
			return;
		}
		// With nothing to download, completion comes on the first frame, before the division below
		// could see a zero total.
		if (pending.Count == 0) {
			pending = null;
			onComplete ();
			return;
		}
		int bundle = pending [0];
		int version = AssetBundleVersionManager.Instance.server [bundle];
		if (GameServer.DownloadBundle (bundle, version) == null) {
			pending = null;
			onError (string.Format ("Asset bundle {0} (v{1}) could not be downloaded", bundle, version));
			return;
		}
		AssetBundleVersionManager.Instance.SetLocalVersion (bundle, version);
		pending.RemoveAt (0);
		// With 4 bundles pending at the start, the second download reports (4 - 2) / 4 = 0.5.
		onProgress ("bundle " + bundle, (float)(total - pending.Count) / total);
	}
}
