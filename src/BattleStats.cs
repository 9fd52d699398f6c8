using Saga.Common;

// A unit's stats in a battle: its base ones, what the battle and effects changed, and the sum of these.
public class BattleStats
{
	public float HP;
	public float ActualSTR;
	public float ActualDEX;
	public float ActualVIT;
	public float ActualINT;

	public void setStatValue (SkillStats stat, float value)
	{
		switch (stat) {
		case SkillStats.HP:
			HP = value;
			break;
		}
	}

	public static BattleStats zero { get { return new BattleStats (); } }

	public static BattleStats operator + (BattleStats a, BattleStats b)
	{
		BattleStats sum = new BattleStats ();
		sum.HP = a.HP + b.HP;
		sum.ActualSTR = a.ActualSTR + b.ActualSTR;
		sum.ActualDEX = a.ActualDEX + b.ActualDEX;
		sum.ActualVIT = a.ActualVIT + b.ActualVIT;
		sum.ActualINT = a.ActualINT + b.ActualINT;
		return sum;
	}
}
