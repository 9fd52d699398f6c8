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
	public int GemsHad;
	public int PriceGemsResurrect;
	public InventoryItemInfoList PlayerItems = new InventoryItemInfoList ();
	public InventoryItemInfoList ItemsGained = new InventoryItemInfoList ();
	public ItemRefList ItemsUsed = new ItemRefList ();
}
