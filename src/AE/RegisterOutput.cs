/*
 * A server answer to a registration: the user name and ids.
 */
namespace AE
{
	public class RegisterOutput
	{
		public string UserName;
		public string PlayerId;
		public string UserId;
	}
}
