using System;
using System.Data.Common;
using System.Runtime.InteropServices;

namespace Wasabi.Runtime.ADO {
	/// <summary>
	/// ADO's Recordset: the rows a command returned, one current row at a time.
	/// </summary>
	[Global, WasabiAlias("ProgId:ADODB.Recordset")]
	public sealed class RecordSet : IDisposable {
		private Cursor cursor;
		private string source;

		/// <summary>
		/// Reads the whole result of the command into memory.
		/// </summary>
		internal RecordSet(Command cmd) {
			source = cmd.CommandText;
			cursor = new TableCursor(cmd.GetCommand(), false);
		}

		/// <summary>
		/// Reads through the open reader; with no reader the RecordSet waits for Open.
		/// </summary>
		public RecordSet(Command cmd = null, DbDataReader reader = null) {
			source = cmd == null ? null : cmd.CommandText;
			if (reader != null)
				cursor = new DataReaderCursor(reader);
		}

		/// <summary>
		/// Runs Source, a Command or SQL text on ActiveConnection. A LockType other than read-only
		/// (1) makes the RecordSet writable.
		/// </summary>
		public void Open(object Source, [Optional] Connection ActiveConnection, [Optional] int? CursorType, [Optional] int? LockType, [Optional] int? Options) {
			Command cmd = Source as Command;
			if (cmd == null) {
				cmd = new Command();
				cmd.ActiveConnection = ActiveConnection;
				cmd.CommandText = Conversion.CStr(Source);
			}
			source = cmd.CommandText;
			cursor = new TableCursor(cmd.GetCommand(), (LockType ?? LockTypeEnum.adLockReadOnly) != LockTypeEnum.adLockReadOnly);
		}

		/// <summary>
		/// The SQL text the rows came from.
		/// </summary>
		public string Source {
			get { return source; }
		}

		public bool EOF {
			get { return cursor.EOF; }
		}

		public void MoveNext() {
			cursor.MoveNext();
		}

		public Fields Fields {
			get { return cursor.Fields; }
		}

		public Field this[object key] {
			get { return cursor.Fields[key]; }
		}

		public void AddNew() {
			cursor.AddNew();
		}

		public void Update() {
			cursor.Update();
		}

		public void Delete() {
			cursor.Delete();
		}

		public int State {
			get { return cursor == null || cursor.IsClosed ? ObjectStateEnum.adStateClosed : ObjectStateEnum.adStateOpen; }
		}

		public void Close() {
			if (cursor != null)
				cursor.Close();
		}

		public void Dispose() {
			if (cursor != null)
				cursor.Dispose();
		}
	}
}
