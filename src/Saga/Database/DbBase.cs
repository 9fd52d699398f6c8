using System;
using System.ComponentModel;
using System.Reflection;
using SimpleJSON;

namespace Saga.Database {
	// An object whose [Db] properties map to the keys of a JSON object; each value goes through its type's TypeConverter.
	public class DbBase {
		public void readJSON (JSONNode node) {
			foreach (PropertyInfo p in GetType().GetProperties()) {
				DbAttribute db = p.GetCustomAttribute<DbAttribute>();
				if (db != null && node[db.key] != null) {
					p.SetValue(this, fromJSON(node[db.key], p.PropertyType));
				}
			}
		}

		public JSONClass writeJSON () {
			JSONClass node = new JSONClass();
			foreach (PropertyInfo p in GetType().GetProperties()) {
				DbAttribute db = p.GetCustomAttribute<DbAttribute>();
				object value = db != null ? p.GetValue(this) : null;
				if (value != null) {
					node[db.key] = toJSON(value);
				}
			}
			return node;
		}

		// entities and tables convert from and to a JSON node; enums, numbers and strings from and to its text
		internal static object fromJSON (JSONNode node, Type type) {
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			if (converter.CanConvertFrom(typeof(JSONNode))) {
				return converter.ConvertFrom(node);
			}
			return converter.ConvertFromInvariantString(node.Value);
		}

		internal static JSONNode toJSON (object value) {
			TypeConverter converter = TypeDescriptor.GetConverter(value);
			if (converter.CanConvertTo(typeof(JSONNode))) {
				return (JSONNode)converter.ConvertTo(value, typeof(JSONNode));
			}
			return converter.ConvertToInvariantString(value);
		}
	}
}
