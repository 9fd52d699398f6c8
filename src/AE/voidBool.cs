/*
 * A callback taking a single bool.
 */
namespace AE
{
	public delegate void voidBool (bool value);
}
