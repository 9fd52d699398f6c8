/*
 * Database record holding a player's team, with PlayerList as its table type.
 */
using UnityEngine;
using AE.UI;
using Saga.Database;
using System.ComponentModel;

namespace TriggerSystem {
	[TypeConverter(typeof(JSONClassConverter<Player>))]
	public class Player : DbBase {
		[Db("team")] public Team team {get;set;}
	}
	
	[TypeConverter(typeof(JSONTableConverter<PlayerList, Player>))]
	public class PlayerList : DbTable<Player> {}
}
