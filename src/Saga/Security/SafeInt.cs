namespace Saga.Security
{
	// An int kept masked in memory, so that a memory scanner does not find its plain value.
	public struct SafeInt
	{
		static readonly System.Random random = new System.Random ();

		int key;
		int masked;

		public static explicit operator SafeInt (int value)
		{
			SafeInt safe = new SafeInt ();
			safe.key = random.Next ();
			safe.masked = value ^ safe.key;
			return safe;
		}

		public static implicit operator int (SafeInt value)
		{
			return value.masked ^ value.key;
		}

		public override string ToString ()
		{
			return ((int)this).ToString ();
		}
	}
}
