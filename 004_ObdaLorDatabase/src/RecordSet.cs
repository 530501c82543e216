/*
 * Wraps a reader opened by Command.Execute. Dispose closes the reader and then calls
 * Connection.Close to balance that Open, so each RecordSet must be disposed.
 */
namespace ObdaLor.Database {
	using System;
	using System.Data;
	using System.Data.Common;

	public class RecordSet : IDisposable {
		private Connection oConnection;
		private DbDataReader oReader;

		public RecordSet(Connection oConnection, DbDataReader oReader) {
			this.oConnection = oConnection;
			this.oReader = oReader;
		}

		public bool Read() {
			return this.oReader.Read();
		}

		public object this[string key] {
			get {
				// Looks the column up by name on each access.
				int ordinal = this.oReader.GetOrdinal(key);
				return this.oReader.GetValue(ordinal);
			}
		}

		public bool IsClosed {
			get {
				return this.oReader.IsClosed;
			}
		}

		public long GetBytes(int ordinal, int dataOffset, byte[] buffer, int bufferOffset, int length) {
			return this.oReader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public void Dispose() {
			this.oReader.Close();
			this.oReader.Dispose();
			this.oConnection.Close();
		}
	}
}
