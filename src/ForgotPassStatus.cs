/// <summary>
/// The outcomes a forgotten-password request can end with, as named values.
/// </summary>
public enum ForgotPassStatus
{
	Notified,
	NoPassword,
	NoEmailFound
}
