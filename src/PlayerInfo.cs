/*
 * Holds this device's player: ids, name, password and battle settings, loaded from and saved to
 * UserPrefs, plus the offset between the local clock and the server's. Load and Save use the same
 * keys. Save also stores R's Music and Sfx switches and then flushes PlayerPrefs. Until
 * setServerInfo runs, the offset is zero and GetServerTime returns local time.
 */
using System;
using Saga.Security;
using UnityEngine;

// The player on this device: ids, name, password and settings, kept in the user preferences; and the server's clock.
public class PlayerInfo
{
	public class Settings
	{
		public bool autoFight;
		public bool autoSkip;
		public int speed;
	}

	public class ClientInfo
	{
		public ServerInfo serverInfo;

		// Takes the server's info; the server time is counted from its clock from now on.
		public void setServerInfo (ServerInfo info)
		{
			serverInfo = info;
			timeInitial = DateTime.Now;
			// If the local clock runs 5 seconds ahead of the server's, the difference is +5 s, and
			// GetServerTime subtracts it.
			timeDifference = timeInitial - info.serverDate;
		}
	}

	public static PlayerInfo sharedInstance = new PlayerInfo ();

	// the client's clock minus the server's, and when that was taken
	public static TimeSpan timeDifference;
	public static DateTime timeInitial;

	public Settings settings = new Settings ();
	public ClientInfo clientInfo = new ClientInfo ();
	public SafeString playerId;
	public SafeString userId;
	public SafeString userName;
	public SafeString userPass;
	public SafeString deviceName;

	// battle speeds the options offer: normal, fast
	public float[] battleTimeScales = { 1f, 2f };

	public static DateTime GetServerTime ()
	{
		return DateTime.Now - timeDifference;
	}

	public string BuildVersion {
		get {
			VersionAsset version = Resources.Load<VersionAsset> ("version");
			// Builds major.minor.build from the "version" resource, or returns an empty string
			// when that resource is missing.
			return version != null ? string.Format ("{0}.{1}.{2}", version.MajorVersion, version.MinorVersion, version.Build) : string.Empty;
		}
	}

	public bool IsPlayerIdValid {
		get { return playerId.IsValid (); }
	}

	public float getTimeScale ()
	{
		// speed indexes battleTimeScales, so it must be 0 (scale 1) or 1 (scale 2).
		return battleTimeScales [settings.speed];
	}

	public bool isUserInfoValid ()
	{
		return userName.IsValid () && userPass.IsValid ();
	}

	public void Load ()
	{
		playerId = UserPrefs.GetStringByKey (UserPrefsKey.PlayerId);
		userId = UserPrefs.GetStringByKey (UserPrefsKey.UserId);
		userName = UserPrefs.GetStringByKey (UserPrefsKey.UserName);
		userPass = UserPrefs.GetStringByKey (UserPrefsKey.UserPass);
		// The device name is read from the system on each load, and Save does not store it.
		deviceName = SystemInfo.deviceName;
		settings.speed = UserPrefs.GetIntByKey (UserPrefsKey.BattleSpeed);
		settings.autoSkip = UserPrefs.GetIntByKey (UserPrefsKey.AutoSkip) == 1;
		settings.autoFight = UserPrefs.GetIntByKey (UserPrefsKey.AutoFight) == 1;
		// Music and Sfx pass 1 as their default, so they start on when nothing is stored.
		R.Music = UserPrefs.GetIntByKey (UserPrefsKey.Music, 1) == 1;
		R.Sfx = UserPrefs.GetIntByKey (UserPrefsKey.Sfx, 1) == 1;
	}

	public void Save ()
	{
		UserPrefs.SetStringWithKey (UserPrefsKey.PlayerId, playerId);
		UserPrefs.SetStringWithKey (UserPrefsKey.UserId, userId);
		UserPrefs.SetStringWithKey (UserPrefsKey.UserName, userName);
		UserPrefs.SetStringWithKey (UserPrefsKey.UserPass, userPass);
		UserPrefs.SetIntWithKey (UserPrefsKey.BattleSpeed, settings.speed);
		UserPrefs.SetIntWithKey (UserPrefsKey.AutoSkip, settings.autoSkip ? 1 : 0);
		UserPrefs.SetIntWithKey (UserPrefsKey.AutoFight, settings.autoFight ? 1 : 0);
		UserPrefs.SetIntWithKey (UserPrefsKey.Music, R.Music ? 1 : 0);
		UserPrefs.SetIntWithKey (UserPrefsKey.Sfx, R.Sfx ? 1 : 0);
		PlayerPrefs.Save ();
	}
}
