// Stand-in for the AppWarp SDK: the result codes of requests (values as in the SDK).
namespace com.shephertz.app42.gaming.multiplayer.client.command
{
	public static class WarpResponseResultCode
	{
		public const byte SUCCESS = 0;
		public const byte AUTH_ERROR = 1;
		public const byte RESOURCE_NOT_FOUND = 2;
		public const byte BAD_REQUEST = 4;
	}
}
