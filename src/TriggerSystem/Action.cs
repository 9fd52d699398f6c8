/*
 * Database record for one trigger action: an ActionType plus generic float, int and string
 * parameters stored under short keys, with ActionList as its table type.
 */
using UnityEngine;
using System;
using AE.UI;
using Saga.Database;
using System.ComponentModel;

namespace TriggerSystem {
	[TypeConverter(typeof(JSONClassConverter<Action>))]
	public class Action : DbEntity {
		[Db("tp")] public ActionType type {get; set;}
		[Db("fp")] public float fParam {get; set;}
		[Db("dp0")] public int iParam {get;set;}
		[Db("dp1")] public int iParam1 {get;set;}
		[Db("dp2")] public int iParam2 {get;set;}
		[Db("sp")] public string sParam {get; set;}
	}
	
	[TypeConverter(typeof(JSONTableConverter<ActionList, Action>))]
	public class ActionList : DbTable<Action> {}
}
