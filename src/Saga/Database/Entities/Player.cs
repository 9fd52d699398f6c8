namespace Saga.Database.Entities
{
	// A player as the server tells of it.
	public class Player
	{
		public string Id;
		/// <summary>
		/// Level reads 0 until the answer sets it.
		/// </summary>
		public int Level;
	}
}
