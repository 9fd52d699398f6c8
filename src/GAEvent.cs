/// <summary>
/// Events the game reports by name; EnumClassGAEvent turns each into its string.
/// </summary>
public enum GAEvent
{
	STAGE_FAILED,
	PlayerNewAccountCreation,
	PlayerLoagingFromExistingAccount
}
