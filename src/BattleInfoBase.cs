using Saga.Common;

// The data of one battle, handed to the battle scene.
public class BattleInfoBase
{
	public enum PvPResult
	{
		Win,
		Lose,
		EnemyLeft,
		Pause
	}

	public BattleMode mode;
	public int PlayerLevel;
	public string SubQuestId;
	public string LocationName;
}
