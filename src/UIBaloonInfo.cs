/*
 * Exposes the attached Text component's string as a read-write Text property.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBaloonInfo : MonoBehaviour {
    public Text textMessage;

    public string Text
    {
        get
        {
            return this.textMessage.text;
        }
        set
        {
            this.textMessage.text = value;
        }
    }
}
