/*
 * Dialog holding a tutorial step, whose Message setter writes into its text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelTutorialMessage : PanelDialog {
    public TutorialStep tutorialStep;
    public Text textMessage;

    public string Message {
        set
        {
            this.textMessage.text = value;
        }
    }
}
