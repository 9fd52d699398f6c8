/*
 * When used as an entity type's TypeConverter, this makes DbBase.fromJSON and toJSON take their
 * JSONNode path for that type. It accepts and produces only JSONNode, filling a new T from the
 * node's keys or writing T's [Db] properties to a JSON object.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using SimpleJSON;

namespace Saga.Database {
	// Converts an entity from and to the JSON object of its [Db] properties.
	public class JSONClassConverter<T> : TypeConverter where T : DbBase, new() {
		public override bool CanConvertFrom (ITypeDescriptorContext context, Type sourceType) {
			return sourceType == typeof(JSONNode);
		}

		public override bool CanConvertTo (ITypeDescriptorContext context, Type destinationType) {
			return destinationType == typeof(JSONNode);
		}

		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value) {
			// Any key the node lacks leaves that property as new T() set it.
			T entity = new T();
			entity.readJSON((JSONNode)value);
			return entity;
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			return ((T)value).writeJSON();
		}
	}
}
