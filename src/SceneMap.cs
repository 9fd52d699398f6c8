using System.Collections.Generic;
using UnityEngine;

// The world map: it shows which quests the player has completed.
public class SceneMap : MonoBehaviour
{
	public static SceneMap self;

	public List<string> completedQuests = new List<string> ();

	void Awake ()
	{
		self = this;
	}

	void OnDestroy ()
	{
		if (self == this) {
			self = null;
		}
	}

	public void MarkQuestComplete (string questId)
	{
		if (!completedQuests.Contains (questId)) {
			completedQuests.Add (questId);
		}
	}
}
