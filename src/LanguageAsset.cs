using UnityEngine;

// The loaded language's texts (LocalLang's); unloading them makes the next lookup load the current language anew.
public class LanguageAsset : ScriptableObject
{
	public static void UnloadInstance ()
	{
		LocalLang.texts = null;
	}
}
