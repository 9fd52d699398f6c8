namespace Saga.Security
{
	// A string kept masked in memory (the player's ids, name and password), so that a memory scanner does not find it.
	public struct SafeString
	{
		static readonly System.Random random = new System.Random ();

		char key;
		char[] masked;

		public static implicit operator SafeString (string value)
		{
			SafeString safe = new SafeString ();
			if (value != null) {
				safe.key = (char)random.Next (1, char.MaxValue);
				safe.masked = value.ToCharArray ();
				for (int i = 0; i < safe.masked.Length; i++) {
					safe.masked [i] ^= safe.key;
				}
			}
			return safe;
		}

		public static implicit operator string (SafeString value)
		{
			if (value.masked == null) {
				return null;
			}
			char[] chars = (char[])value.masked.Clone ();
			for (int i = 0; i < chars.Length; i++) {
				chars [i] ^= value.key;
			}
			return new string (chars);
		}

		public bool IsValid ()
		{
			return !string.IsNullOrEmpty (this);
		}

		public override string ToString ()
		{
			return (string)this ?? string.Empty;
		}
	}
}
