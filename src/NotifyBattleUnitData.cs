using Saga.Common;
using Saga.Database.Entities;

// A unit's state after a battle: where it stood, its kept stats and actions, its kills and experience, alive or not.
public class NotifyBattleUnitData
{
	public string UnitId;
	public Slots Slot;
	public PersistentStatList Stats;
	public PersistentActionList Actions;
	public int Kills;
	public float Experience;
	public bool Alive;

	public NotifyBattleUnitData (string unitId, Slots slot, PersistentStatList stats, PersistentActionList actions, int kills, float experience, bool alive)
	{
		UnitId = unitId;
		Slot = slot;
		Stats = stats;
		Actions = actions;
		Kills = kills;
		Experience = experience;
		Alive = alive;
	}
}
