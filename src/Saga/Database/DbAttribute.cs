using System;

namespace Saga.Database {
	// Names the JSON key a DbBase property is read from and written to.
	[AttributeUsage(AttributeTargets.Property)]
	public class DbAttribute : Attribute {
		public string key;

		public DbAttribute (string key) {
			this.key = key;
		}
	}
}
