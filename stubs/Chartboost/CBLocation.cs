// Stands in for Chartboost's CBLocation: the named places in the game where an ad may show.
namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation ("Default");

		public readonly string name;

		CBLocation (string name)
		{
			this.name = name;
		}
	}
}
