using Saga.Database.Entities;

// An action that stays on a slot for a while.
public class Effect
{
	public Action action;
}
