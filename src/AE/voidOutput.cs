/*
 * A callback that receives a server answer as DBOutput.
 */
namespace AE
{
	public delegate void voidOutput (DBOutput output);
}
