// How a battle ended, handed to the scene that follows it.
public class BattleResult
{
	public BattleInfoBase battleInfo;
	public BattleCompletionState battleCompletionState;
}
