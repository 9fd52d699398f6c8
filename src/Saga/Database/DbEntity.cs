namespace Saga.Database {
	// The base of the game's database entities (the rows of a DbTable).
	public class DbEntity : DbBase {
	}
}
