using System;
using System.Globalization;

// What the game server tells of itself: its clock and the newest client version.
public class ServerInfo
{
	public DateTime serverDate;
	public int majorVersion;
	public int minorVersion;
	public int revision;

	public string ToJSON {
		get {
			return string.Format (CultureInfo.InvariantCulture, "{{\"serverDate\":\"{0:u}\",\"majorVersion\":{1},\"minorVersion\":{2},\"revision\":{3}}}",
				serverDate, majorVersion, minorVersion, revision);
		}
	}
}
