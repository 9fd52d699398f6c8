using UnityEngine;

// The game's console: its lines go to the engine's log at their level.
public static class GameConsole
{
	public static void Log (string message)
	{
		Debug.Log (message);
	}

	/// <summary>
	/// The format follows string.Format rules: literal braces must be doubled, or formatting
	/// throws.
	/// </summary>
	public static void LogFormat (string format, params object[] args)
	{
		Debug.LogFormat (format, args);
	}

	public static void LogWarning (string message)
	{
		Debug.LogWarning (message);
	}

	public static void LogWarningFormat (string format, params object[] args)
	{
		Debug.LogWarningFormat (format, args);
	}

	public static void LogError (string message)
	{
		Debug.LogError (message);
	}

	public static void LogErrorFormat (string format, params object[] args)
	{
		Debug.LogErrorFormat (format, args);
	}
}
