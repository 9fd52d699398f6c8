using UnityEngine;

// A text field; a change of its text goes to del_OnTextChange.
public class AEInputField : MonoBehaviour
{
	public System.Action<string> del_OnTextChange;
	string value = string.Empty;

	public string text {
		get { return value; }
		set {
			if (this.value != value) {
				this.value = value;
				if (del_OnTextChange != null) {
					del_OnTextChange (value);
				}
			}
		}
	}
}
