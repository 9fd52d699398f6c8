namespace Saga.Common
{
	// No member of it is named in the game's code; only its names are shown.
	public enum EquippmentType
	{
	}
}
