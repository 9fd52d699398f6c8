/// <summary>
/// A login call's answer: its status, the player's Name and playerID, and deviceUserPrefs.
/// </summary>
public class LoginResponse
{
	public LoginStatus stats;
	public string Name;
	public string playerID;
	public string deviceUserPrefs;
}
