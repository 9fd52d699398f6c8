/*
 * Loads a trigger list from a text asset and each frame advances every unfinished trigger by one
 * step. A trigger tests its conditions in order and moves on only when the current one passes. It
 * then runs its actions in order, moving on only when one reports completion. A shared
 * CountdownTimer is ticked first and can be started, paused and tested by triggers.
 */
using UnityEngine;
using System;
using AE.UI;
using Saga.Database;

namespace TriggerSystem {
	public class TriggerSystem : MonoBehaviour {
		
		public TextAsset textAsset;

		[NonSerializedAttribute]
		[HideInInspector] public bool loaded = false;

		[HideInInspector] public TriggerList triggers = new TriggerList();
		[HideInInspector] public CountdownTimer timer = new CountdownTimer();
		
		public bool Load (string text) {
			loaded = false;
			
			if (triggers.Parse(text)) {
				loaded = true;
			}
			
			return loaded;
		}
		
		public bool SaveToFile (string filepath) {
			System.IO.File.WriteAllText(filepath, triggers.ToString());
			return true;
		}
	
		public bool LoadFromFile (string filepath) {
			return false;
		}
		
		void Start() {
			// A missing asset or a failed parse only logs an error, leaving loaded false.
			if (textAsset == null || !Load(textAsset.text)) {
				Debug.LogError ("Error reading trigger data!");
			}
		}
		
		void Update() {
			timer.update(Time.deltaTime);
			checkTriggers (Time.deltaTime);
		}

		public void checkTriggers (float dt) {
			foreach (Trigger trigger in triggers) {
				if (!trigger.finished) {
					checkTrigger (trigger, dt);
				}
			}
		}
		
		public void checkTrigger (Trigger trigger, float dt) {
			Condition c = trigger.conditionIndex < trigger.conditions.Count?  trigger.conditions[trigger.conditionIndex] : null;
			
			//There are conditions to evaluate
			if (c != null) {
				if (evaluateCondition(trigger, c, dt)) {
					++trigger.conditionIndex;
				
					// Passing the last condition clears preserve, so a PreserveTrigger action must
					// run again in this round for the trigger to repeat.
					if (trigger.conditionIndex == trigger.conditions.Count) {
						trigger.preserve = false;
					}
				}
	
			} else { //checking actions

				Action a = trigger.actionIndex < trigger.actions.Count? trigger.actions[trigger.actionIndex] : null;
				
				if (a!=null) {
					if (executeAction(trigger, a, dt)) {
						++trigger.actionIndex;					
					}
				} else {
					// When its actions run out, a preserved trigger resets both indexes and starts
					// again from its first condition.
					if (trigger.preserve) {
						trigger.finished = false;
						trigger.conditionIndex = 0;
						trigger.actionIndex = 0;
					}
				}
			}
		}
		
		public bool evaluateCondition(Trigger trigger, Condition condition, float dt) {
			switch (condition.type) {
				case ConditionType.Never: return false;
				case ConditionType.CountdownTimer: 
					// The condition fails until the timer has started. After it ends, timeElapsed
					// is 0, so e.g. LessOrEqual 0 passes.
					if (timer.started || timer.finished) {
						return Condition.evaluateOperation(timer.timeElapsed, condition.operation, condition.fParam);
					} else {
						return false;
					}
			}
			
			// Condition types without a case here pass immediately.
			return true;
		}

		public bool executeAction(Trigger trigger, Action action, float dt) {
			switch (action.type) {
				case ActionType.Wait:
					// Wait spans frames: the first call only arms it, and later calls add dt until
					// fParam seconds pass, e.g. fParam 1 with 0.5 s frames completes on the third
					// call.
					if (!trigger.timerStarted) {
						trigger.timerStarted = true;
						trigger.elapsedTime = 0f;
						return false;
					} else {
						trigger.elapsedTime += dt;
						if (trigger.elapsedTime >= action.fParam) {
							trigger.timerStarted = false;
						} else {
							return false;
						}
					}
					
					break;
				case ActionType.Comment: 
					Debug.Log (action.sParam);
					break;
				case ActionType.PauseTimer:
					timer.pause();
					break;
				case ActionType.UnpauseTimer:
					timer.resume();
					break;
				case ActionType.Set:
					SetValueId id = (SetValueId)action.iParam;
					switch (id) {
						case SetValueId.None: break;
						case SetValueId.CountdownTimer:
							timer.start(action.fParam);
							break;
					}
					break;
				case ActionType.PreserveTrigger: trigger.preserve = true; break;
			}
			
			// Every action type other than an unfinished Wait completes in one step, including
			// types without a case.
			return true;
		}

		public class ElapsedTime {
			public float timeTotal = 1f;
			public float timeElapsed;
		}
		
		
	}
}
