// How the player logged in on this device (Loading: not yet, the login popup shows).
public enum LoginMode
{
	Loading,
	NoLogin,
	AccountGoogle
}
