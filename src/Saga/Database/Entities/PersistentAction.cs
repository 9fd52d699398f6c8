using System;
using SimpleJSON;

namespace Saga.Database.Entities
{
	// An action that stays on its target after the battle, shown with the icon and texts of what applied it.
	public class PersistentAction : Action
	{
		public string PersistentIcon { get; set; }
		public string PersistentTitleId { get; set; }
		public string PersistentDescriptionId { get; set; }
		public DateTime AppliedOn { get; set; }
		public TimeSpan RealDuration { get; set; }

		public TimeSpan getTimePassed (DateTime serverTime)
		{
			return serverTime - AppliedOn;
		}

		public bool isFinished (DateTime serverTime)
		{
			return getTimePassed (serverTime) >= RealDuration;
		}

		// Takes on the action that the JSON of Action.ToJSON describes.
		public void Parse (string json)
		{
			readJSON (JSON.Parse (json));
		}
	}
}
