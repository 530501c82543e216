using System;
using System.Data;
using System.Data.Common;

namespace Wasabi.Runtime.ADO {
	/// <summary>
	/// A Cursor over all rows of the result, read into memory at once, so the connection is free
	/// for other commands while it is open. A writable one (a KeySet RecordSet) writes AddNew,
	/// changed values and Delete back through a command builder.
	/// </summary>
	internal sealed class TableCursor : Cursor {
		private DataTable table = new DataTable();
		private DbDataAdapter adapter;
		private bool fWritable;
		private int ixRow = -1;
		private DataRow rowNew;

		public TableCursor(DbCommand cmd, bool fWritable) {
			this.fWritable = fWritable;
			adapter = DbConnectionFactory.GetDataAdapter(cmd);
			if (fWritable) {
				adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				DbConnectionFactory.GetCommandBuilder(adapter);
			}
			Util.RerunIfDeadlock(delegate() {
				table.Clear();
				adapter.Fill(table);
			});
			// Values are checked by the database, not by the table.
			foreach (DataColumn column in table.Columns)
				column.AllowDBNull = true;
			this.Reader = table.CreateDataReader();
		}

		private DataRow Row {
			get { return rowNew ?? table.Rows[ixRow]; }
		}

		public override object this[int ix] {
			get {
				if (Row.IsNull(ix))
					throw new NullReferenceException(string.Format("Column '{0}' value is DBNull", table.Columns[ix].ColumnName));
				return Row[ix];
			}
			set {
				if (!fWritable)
					base[ix] = value;
				Row[ix] = value;
			}
		}

		public override bool IsNull(int ix) {
			return Row.IsNull(ix);
		}

		internal override bool EOF {
			get { return rowNew == null && ixRow >= table.Rows.Count; }
		}

		internal override void MoveNext() {
			ixRow++;
		}

		/// <summary>
		/// The new row is current until Update inserts it.
		/// </summary>
		internal override void AddNew() {
			if (!fWritable)
				base.AddNew();
			rowNew = table.NewRow();
		}

		internal override void Update() {
			if (!fWritable)
				base.Update();
			if (rowNew != null) {
				table.Rows.Add(rowNew);
				ixRow = table.Rows.Count - 1;
				rowNew = null;
			}
			Util.RerunIfDeadlock(delegate() {
				adapter.Update(table);
			});
		}

		/// <summary>
		/// Deletes the current row at once; MoveNext then goes to the row after it.
		/// </summary>
		internal override void Delete() {
			if (!fWritable)
				base.Delete();
			Row.Delete();
			Util.RerunIfDeadlock(delegate() {
				adapter.Update(table);
			});
			ixRow--;
		}
	}
}
