/*
 * On Awake, replaces the sibling Text's content with the localized text LocalLang returns for
 * stringId.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(UnityEngine.UI.Text))]
public class TextWithStringID : MonoBehaviour
{
	public string stringId = string.Empty;
	// Use this for initialization
	void Awake ()
	{
		Text text = this.GetComponent<Text> ();
		text.text = LocalLang.findTextWithStringId (stringId);
	}
}
