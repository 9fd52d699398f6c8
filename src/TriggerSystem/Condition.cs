/*
 * Database record for one trigger condition, with a type, a comparison operation and generic
 * parameters, plus static helpers that compare two numbers by an Operation. ConditionList is its
 * table type.
 */
using UnityEngine;
using AE.UI;
using Saga.Database;
using System.ComponentModel;

namespace TriggerSystem {
	[TypeConverter(typeof(JSONClassConverter<Condition>))]
	public class Condition : DbEntity{
		
		#region Database fields
		[Db("tp")] public ConditionType type {get; set;}
		[Db("op")] public Operation operation {get; set;}
		[Db("fp")] public float fParam {get;set;}
		[Db("dp")] public int iParam {get;set;}
		[Db("sp")] public string sParam {get; set;}
		#endregion
		
		/// <summary>
		/// Returns left compared to right by the operation, e.g. (5, Greater, 3) is true; any
		/// Operation value without a case yields false.
		/// </summary>
		public static bool evaluateOperation(int valueLeft, Operation operation, int valueRight) {
			switch (operation) {
				case Operation.Equal: return valueLeft == valueRight;
				case Operation.Greater: return valueLeft > valueRight;
				case Operation.GreaterOrEqual: return valueLeft >= valueRight;
				case Operation.Less: return valueLeft < valueRight;
				case Operation.LessOrEqual: return valueLeft <= valueRight;
				case Operation.Different: return valueLeft != valueRight;						
			}
			
			return false;
		}

		/// <summary>
		/// Float overload with the same cases; Equal and Different compare the floats exactly, with
		/// no tolerance.
		/// </summary>
		public static bool evaluateOperation(float valueLeft, Operation operation, float valueRight) {
			switch (operation) {
				case Operation.Equal: return valueLeft == valueRight;
				case Operation.Greater: return valueLeft > valueRight;
				case Operation.GreaterOrEqual: return valueLeft >= valueRight;
				case Operation.Less: return valueLeft < valueRight;
				case Operation.LessOrEqual: return valueLeft <= valueRight;
				case Operation.Different: return valueLeft != valueRight;						
			}
			
			return false;
		}
	}
	
	
	[TypeConverter(typeof(JSONTableConverter<ConditionList, Condition>))]
	public class ConditionList : DbTable<Condition> {}
}
