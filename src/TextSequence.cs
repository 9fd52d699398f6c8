/*
 * Typewriter effect for a UI Text: on enable it takes and clears the label's text, then Update
 * appends one character or word per timeForLetter seconds of unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSequence : MonoBehaviour {
	
	public string text;
	public float timeForLetter = 1f;
	public bool showWords = true;
	
	private float timeForLetterElapsed;
	private int letterIndex;
	public Text textLabel;
	
	private bool finished;

	private void OnEnable () {
		text = textLabel.text;
		textLabel.text = string.Empty;
		
		finished = false;		
		letterIndex = 0;
		// Starting at the full interval makes the first chunk appear on the first Update.
		timeForLetterElapsed = timeForLetter;
	}
	
	private void Update () {
		if (! finished) {
			timeForLetterElapsed += Time.unscaledDeltaTime;
			
			if (timeForLetterElapsed >= timeForLetter) {
				timeForLetterElapsed = 0;
				textLabel.text += getNextChars(ref letterIndex);
			}
		}
	}
	
	private string getNextChars (ref int index) {
		string chars = string.Empty;

		if (index < text.Length) {
			if (showWords) {
				char c = text[index];
				if (! char.IsLetterOrDigit(c)) {
					chars += c;
					++ index;
				}
				// With showWords, a chunk is a run of letters or digits plus the one character
				// after it, e.g. "Hi, you" gives "Hi," then " " then "you".
				while (char.IsLetterOrDigit(c)) {
					chars += c;
					++ index;
					if (index < text.Length) {
						c = text[index];
						if (! char.IsLetterOrDigit(c)) {
							chars += c;
							++ index;
							break;
						}
					} else {
						break;
					}
				}
			} else {
				chars += text[index];
				++ index;
			}
			
			if (index >= text.Length){
				finished = true;
			}

		}

		return chars;
	}

}
