/*
 * A server answer to a forgotten-password request: a status number.
 */
namespace AE
{
	public class ForgotPassOutput
	{
		public int status;
	}
}
