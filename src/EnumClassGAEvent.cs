/// <summary>
/// Gives a GAEvent value's member name as a string, via ToString.
/// </summary>
public static class EnumClassGAEvent
{
	public static string name (GAEvent e)
	{
		return e.ToString ();
	}
}
