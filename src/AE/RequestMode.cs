namespace AE
{
	public enum RequestMode
	{
		GetServerInfo,
		AssetBundle,
		GetBalance,
		LoginRegister,
		LoginDefault,
		ResetUserPass,
		NotifyBattle,
		ProcessBattleResult,
		CompleteQuest,
		GotoSubQuest,
		ReviveUnits,
		BossMove,
		LeaveQuestWon,
		LeaveQuestLost,
		BattleRevive
	}
}
