// The tutorial's steps, in the order the player goes through them (NA: not started; MAX_STEPS: done).
public enum TutorialStep
{
	NA,
	ToBattleScene,
	FIGHT_SLIDELEFT,
	MAX_STEPS
}
