using Saga.Database.Entities;

// What a battle came to, as the server is told: whose and which quest, sub-quest, floor and wave, the gems and
// experience gained, each unit's state, and the items gained and used.
public class NotifyBattleData
{
	public string PlayerId;
	public string QuestId;
	public string SubQuestId;
	public int Floor;
	public int Wave;
	public int Gems;
	public float Experience;
	public NotifyBattleUnitDataList Units;
	public ItemRefList ItemsGained = new ItemRefList ();
	public ItemRefList ItemsUsed = new ItemRefList ();

	public NotifyBattleData (string playerId, string mainQuestId, string subQuestId, int floor, int wave, int gems, float experience, NotifyBattleUnitDataList units)
	{
		PlayerId = playerId;
		QuestId = mainQuestId;
		SubQuestId = subQuestId;
		Floor = floor;
		Wave = wave;
		Gems = gems;
		Experience = experience;
		Units = units;
	}
}
