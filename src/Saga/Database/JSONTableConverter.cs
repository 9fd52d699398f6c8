/*
 * When used as a table type's TypeConverter, this lets a DbTable subtype sit inside an entity as
 * one [Db] property, read from and written to a JSON array. Only JSONNode is accepted in either
 * direction.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using SimpleJSON;

namespace Saga.Database {
	// Converts a table of entities from and to a JSON array.
	public class JSONTableConverter<TList, T> : TypeConverter where TList : DbTable<T>, new() {
		public override bool CanConvertFrom (ITypeDescriptorContext context, Type sourceType) {
			return sourceType == typeof(JSONNode);
		}

		public override bool CanConvertTo (ITypeDescriptorContext context, Type destinationType) {
			return destinationType == typeof(JSONNode);
		}

		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value) {
			// A fresh TList is filled element by element; unlike DbTable.Parse, an element that
			// fails to convert throws out of here.
			TList table = new TList();
			table.readJSON((JSONNode)value);
			return table;
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			return ((TList)value).writeJSON();
		}
	}
}
