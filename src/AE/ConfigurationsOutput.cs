/*
 * A server answer carrying the asset-bundles version string.
 */
namespace AE
{
	public class ConfigurationsOutput
	{
		public string assetBundlesVersion;
	}
}
