// How the player last logged in (kept under UserPrefsKey.LoggedIn); Loading: not yet.
public enum LoginMode
{
	Loading,
	NoLogin,
	AccountGoogle
}
