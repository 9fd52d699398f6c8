/*
 * Database record for one trigger: a team and its ordered conditions and actions, plus runtime
 * progress fields without a Db key that TriggerSystem advances.
 */
using UnityEngine;
using AE.UI;
using Saga.Database;
using System.ComponentModel;

namespace TriggerSystem {
	[TypeConverter(typeof(JSONClassConverter<Trigger>))]
	public class Trigger : DbEntity {

		public bool _editorFoldout = true;
		[Db("player")] public Team team {get;set; }
		[Db("conditions")] public ConditionList conditions {get;set;}
		[Db("actions")] public ActionList actions {get;set;}
		
		public bool finished, preserve;
		public int conditionIndex, actionIndex;

		public float elapsedTime;
		public bool timerStarted;
		
		/// <summary>
		/// Empty lists let a new trigger be checked without null lists.
		/// </summary>
		public Trigger () {
			conditions = new ConditionList();
			actions = new ActionList();
		}

		
	}
	
	[TypeConverter(typeof(JSONTableConverter<TriggerList, Trigger>))]
	public class TriggerList : DbTable<Trigger> {}
}
