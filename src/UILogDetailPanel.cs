using UnityEngine;
using UnityEngine.UI;

// The battle log's detail of a skill or an item used: its title and description, and its caster (or item) with
// what it did to each target (a missed skill did nothing).
public class UILogDetailPanel : MonoBehaviour
{
	public Text textTitle;
	public Text textDescription;
	public UICasterTargetActionsItem actionsItem;

	public void init (string title, string description, UISkillLogPanel.BattleSlotActionsList actions)
	{
		textTitle.text = title;
		textDescription.text = description;
		actionsItem.gameObject.SetActive (actions != null);
		if (actions != null) {
			actionsItem.init (actions);
		}
	}
}
