/// <summary>
/// Outcomes of logging in or registering; LoginStatusHelper.Successfull picks those that count as
/// success.
/// </summary>
public enum LoginStatus
{
	LoginOk,
	BadCrenditenals,
	InvalidUserPass,
	EmailNotResolved,
	EmailWrong,
	RegisterOk,
	RegisterFailed,
	RegisterEmailUsed,
	RegisterPlayerUsed
}
