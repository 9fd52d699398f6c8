using Saga.Common;
using Saga.Database.Entities;

// The data of one battle, handed to the battle scene.
public class BattleInfoBase
{
	// None while a PvP battle goes on.
	public enum PvPResult
	{
		None,
		Win,
		Lose,
		EnemyLeft,
		Pause
	}

	public BattleMode mode;
	public PvPResult pvpResult;
	public int PlayerLevel;
	public string SubQuestId;
	public string LocationName;
	public int GemsHad;
	public int PriceGemsResurrect;
	public InventoryItemInfoList PlayerItems = new InventoryItemInfoList ();
	public InventoryItemInfoList ItemsGained = new InventoryItemInfoList ();
	public ItemRefList ItemsUsed = new ItemRefList ();
	public string PlayerId;
	public string MainQuestId;
	public int Floor;
	public int GemsBought;
	public int GemsGained;
	public float Experience;
	public bool bossKilled;
	public PersistentActionList PersistentPlayerActions = new PersistentActionList ();
	// what the server answered to the battle's result
	public object LastNotifyBattleResult;
}
