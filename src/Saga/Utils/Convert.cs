using System.Globalization;

namespace Saga.Utils
{
	// Reads numbers and flags from text (XML attributes, room properties); empty or bad text gives the default.
	public static class Convert
	{
		public static int toInt (string value, int defaultValue = 0)
		{
			int result;
			return int.TryParse (value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static float toFloat (string value, float defaultValue = 0)
		{
			float result;
			return float.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static bool toBool (string value, bool defaultValue = false)
		{
			bool result;
			return bool.TryParse (value, out result) ? result : defaultValue;
		}
	}
}
