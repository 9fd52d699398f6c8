using Saga.Common;
using Saga.Database.Entities;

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
	public string PlayerId;
	public string MainQuestId;
	public string SubQuestId;
	public int Floor;
	public int GemsBought;
	public int GemsGained;
	public float Experience;
	public bool bossKilled;
	public InventoryItemInfoList ItemsGained = new InventoryItemInfoList ();
	public ItemRefList ItemsUsed = new ItemRefList ();
	public PersistentActionList PersistentPlayerActions = new PersistentActionList ();
	// what the server answered to the battle's result
	public object LastNotifyBattleResult;
}
