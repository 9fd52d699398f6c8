// The keys of the user preferences; the player info and the tutorial keep theirs here too.
public enum UserPrefsKey
{
	LoggedIn,
	PreviousLoginEmail,
	BalanceRequestTimeMilisecounds,
	PveBattleAfterMapChange,
	TutorialStep,
	PlayerId,
	UserId,
	UserName,
	UserPass,
	BattleSpeed,
	AutoSkip,
	AutoFight,
	Music,
	Sfx
}
