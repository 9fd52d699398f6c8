/// <summary>
/// Lists a single battle outcome, the loss.
/// </summary>
public enum BattleCompletionState
{
	BattleCompletedWithLost
}
