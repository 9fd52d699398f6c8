public static class LoginStatusHelper
{
	// The answers after which LoginPopup goes on with the account.
	public static bool Successfull (LoginStatus status)
	{
		return status == LoginStatus.LoginOk || status == LoginStatus.RegisterOk || status == LoginStatus.EmailNotResolved;
	}
}
