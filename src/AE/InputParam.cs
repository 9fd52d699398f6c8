namespace AE
{
	public enum InputParam
	{
		PlayerId,
		PlayerID = PlayerId,
		playerId = PlayerId,
		LastPlayerId,
		QuestId,
		questId = QuestId,
		NotifyBattleData,
		notifyBattleObject = NotifyBattleData,
		Name,
		Email,
		UserEmail,
		UserPassword,
		Promotional,
		IsLoggingInMode
	}
}
