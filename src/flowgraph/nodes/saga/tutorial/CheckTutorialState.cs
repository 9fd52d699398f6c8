/*
 * Flowgraph node that logs the current tutorial step, then fires OnActive when the step lies
 * within the inclusive from–to range, or OnInactive otherwise.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.saga.tutorial
{
	[FlowgraphInput("Sync")]
	[FlowgraphOutput("OnActive")]
	[FlowgraphOutput("OnInactive")]
	[Serializable]
	public class CheckTutorialState : Node
	{
		public TutorialStep from;
		public TutorialStep to;

		public CheckTutorialState() { }
		
		private bool containsStep(TutorialStep step)
		{
			int stepValue = (int)step;
			// Compares the enums' integer values with both ends inclusive, so if from exceeds to,
			// no step matches.
			return stepValue >= (int)from && stepValue <= (int)to;
		}

		public void Sync()
		{
			GameConsole.LogFormat("Current tutorial step: {0}", TutorialManager.Instance.CurrentStep);
			if (containsStep(TutorialManager.Instance.CurrentStep))
			{
				SyncVia("OnActive");
			}
			else
			{
				SyncVia("OnInactive");
			}
		}
	}
}
