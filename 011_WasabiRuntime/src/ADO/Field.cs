using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Wasabi.Runtime.ADO {
	/// <summary>
	/// One column of the current row of a RecordSet.
	/// </summary>
	[Global, WasabiAlias("ProgId:ADODB.Field")]
	public sealed class Field {
		private Cursor cursor;
		private string name;
		private int ix;

		internal Field(Cursor cursor, DataRow schema, int ix) {
			this.cursor = cursor;
			this.name = (string)schema["ColumnName"];
			this.ix = ix;
		}

		public string Name {
			get { return name; }
		}

		/// <summary>
		/// The value, DBNull for a NULL column.
		/// </summary>
		[AllowDbNull]
		public object Value {
			get { return cursor.IsNull(ix) ? DBNull.Value : cursor[ix]; }
			set { cursor[ix] = value ?? DBNull.Value; }
		}

		/// <summary>
		/// The value, null for a NULL column.
		/// </summary>
		public object ValueOrNull {
			get { return cursor.IsNull(ix) ? null : cursor[ix]; }
		}

		public bool IsNull {
			get { return cursor.IsNull(ix); }
		}
	}

	[Global, WasabiAlias("ProgId:ADODB.Fields")]
	public sealed class Fields : IEnumerable {
		private List<Field> list;

		internal Fields(List<Field> list) {
			this.list = list;
		}

		public int Count {
			get { return list.Count; }
		}

		/// <summary>
		/// By position (0-based) or by column name, ignoring case.
		/// </summary>
		public Field this[object key] {
			get {
				if (!(key is string))
					return list[Conversion.CLng(key)];
				foreach (Field field in list) {
					if (string.Equals(field.Name, (string)key, StringComparison.OrdinalIgnoreCase))
						return field;
				}
				throw new IndexOutOfRangeException("Item cannot be found in the collection: " + key);
			}
		}

		public IEnumerator GetEnumerator() {
			return list.GetEnumerator();
		}
	}
}
