/*
 * A generic list read from and written to a JSON array. Each element goes through DbBase's
 * TypeConverter lookup for T.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace Saga.Database {
	// A list of entities read from and written to a JSON array.
	public class DbTable<T> : List<T> {
		public bool Parse (string text) {
			try {
				readJSON(JSON.Parse(text));
				return true;
			} catch (Exception) {
				Clear();
				return false;
			}
		}

		public void readJSON (JSONNode node) {
			Clear();
			foreach (JSONNode item in node.AsArray) {
				Add((T)DbBase.fromJSON(item, typeof(T)));
			}
		}

		public JSONArray writeJSON () {
			JSONArray array = new JSONArray();
			foreach (T item in this) {
				array.Add(DbBase.toJSON(item));
			}
			return array;
		}

		public override string ToString () {
			return writeJSON().ToString();
		}
	}
}
