using Wasabi.Runtime;
using System.Collections;
using System;
using System.Text;

namespace ObdaLor.Database {
	public enum DatabaseEngine {
		MicrosoftSqlServer = 0,
		MicrosoftJet = 1,
		MySql = 2,
		Unknown = 3
	}

	/// <summary>
	/// The table name also gives the key column, "ix" + table, e.g. IndexFile and ixIndexFile.
	/// </summary>
	public abstract class ActiveRecord : DatabaseSupport, IDisposable {
		protected string sTable;
		protected abstract int ixKey {
			get;
			set;
		}

		private Command listCommand;
		private RecordSet listReader;

		public bool fLoaded = false;

		//-------- Constructors ---------

		/**
		<summary>
		Construct a duplicate of a given object.
		The two objects will share the same database connection.
		</summary>
		<param name="src">The original object to clone from</param>
		*/
		protected ActiveRecord(ActiveRecord src)
			: base(src) {
			this.sTable = src.sTable;
			this.fLoaded = src.fLoaded;
		}

		/**
		<summary>
		Constructs a new, empty record.
		</summary>
		<param name="oConnectionSrc">The object whose database connection this record shares</param>
		<param name="sTable">The database table this object will read and write from.</param>
		*/
		protected ActiveRecord(DatabaseSupport oConnectionSrc, string sTable)
			: base(oConnectionSrc) {
			this.sTable = sTable;
		}

		/**
		<summary>
		Creates a record, and does an SQL "SELECT *" from the database.
		</summary>
		<param name="oConnectionSrc">The object whose database connection this record shares</param>
		<param name="sTable">The database table this object will read from and write to.</param>
		<param name="ix">The ID of the object to SELECT</param>
		*/
		protected ActiveRecord(DatabaseSupport oConnectionSrc, string sTable, int ix)
			: this(oConnectionSrc, sTable) {
			this.Load(ix);
		}

		//-------- Methods ---------

		/**
		<summary>
		Load from the database the record identified by this ID
		</summary>
		<param name="ix">The ID to read from the database</param>
		<returns>true if a record was loaded.</returns>
		*/
		public bool Load(int ix) {
			// The table name is put into the SQL text, so it must be a plain identifier.
			using (Command cmd = this.GetCmd("SELECT * FROM " + this.sTable + " WHERE ix" + this.sTable + " = @1", "I")) {
				cmd.SetParam(1, ix);
				using (RecordSet rs = cmd.Execute()) {
					this.fLoaded = false;
					if (rs.Read()) {
						// If no row is found, fLoaded stays false.
						this.fLoaded = InternalLoad(rs);
					}
				}
				return fLoaded;
			}
		}

		protected virtual bool ActiveRecord_BeforeCommit() {
			return true;
		}

		/// <summary>
		/// Store this object into the database 
		/// </summary>
		public void Commit() {
			if (!ActiveRecord_BeforeCommit()) {
				return;
			}

			// Columns follow Hashtable order, and the same rgKeys array drives the column list,
			// placeholders, type string and values, so they stay aligned.
			Hashtable ht = StorableData();
			string[] rgKeys = new string[ht.Count];
			ht.Keys.CopyTo(rgKeys, 0);
			StringBuilder sb = new StringBuilder();

			int ixParam = 1;
			// A key of -1 marks a record not yet stored.
			if (ixKey == -1) {
				sb.AppendFormat("INSERT INTO {0} (", this.sTable);
				foreach (string key in rgKeys) {
					// The separator test compares strings; keys are unique, so only the first one
					// is skipped.
					if (key != rgKeys[0]) {
						sb.Append(", ");
					}
					sb.Append(key);
				}
				sb.Append(") VALUES (");
				foreach (string key in rgKeys) {
					if (key != rgKeys[0]) {
						sb.Append(", ");
					}
					sb.Append("@" + (ixParam++));
				}
				sb.Append(")");
			} else {
				sb.AppendFormat("UPDATE {0} SET ", this.sTable);
				foreach (string key in rgKeys) {
					if (key != rgKeys[0]) {
						sb.Append(", ");
					}
					sb.Append(key);
					sb.Append(" = @" + (ixParam++));
				}
				sb.Append(" WHERE ix");
				sb.Append(sTable);
				sb.Append(" = ");
				// The key is put into the SQL text as an integer, not a parameter.
				sb.Append(this.ixKey);
			}
			string sSql = sb.ToString();

			sb.Length = 0;
			foreach (string key in rgKeys) {
				object value = ht[key];
				if (value is string) {
					sb.Append('S');
				} else if (value is int) {
					sb.Append('I');
				} else {
					// Only string and int fields can be stored; a null value throws here with a
					// null reference.
					throw new System.InvalidOperationException(string.Format("Unrecognized parameter type '{0}'", value.GetType().FullName));
				}
			}
			using (Command cmd = this.GetCmd(sSql, sb.ToString())) {
				for (int i = 0; i < rgKeys.Length; ++i) {
					cmd.SetParam(i+1, ht[rgKeys[i]]);
				}
				cmd.ExecuteNonQuery();
				if (ixKey == -1) {
					this.LoadNewKey();
				}
			}
		}

		/**
		<summary>
		Set up a list of all objects in this table that match certain conditions.
		The query is executed immediately.
		</summary>
		<param name="sConditions">Conditions to match, or empty string to match all rows. Must not contain the "WHERE" keyword</param>
		<param name="sParams">The parameter type string, as for GetCmd, of the values bound to @1, @2... of sConditions</param>
		*/
		public void ListNow(string sConditions, string sParams = "", params object[] rgValues) {
			// sConditions is raw SQL; callers must escape any literal themselves.
			string sql = string.Format("SELECT * FROM {0}", this.sTable);
			if (!string.IsNullOrEmpty(sConditions)) {
				sql = sql + " WHERE " + sConditions;
			}
			// A list still open is closed so that its reader and connection count are returned.
			if (listReader != null) {
				this.listReader.Dispose();
				this.listReader = null;
			}
			if (listCommand != null) {
				listCommand.Dispose();
				listCommand = null;
			}
			this.listCommand = this.GetCmd(sql, sParams);
			for (int i = 0; i < rgValues.Length; ++i) {
				this.listCommand.SetParam(i + 1, rgValues[i]);
			}
			this.listReader = this.listCommand.Execute();
		}

		/**
		<summary>
		Move to the next object matching the criteria set up by ListNow.
		</summary>
		<returns>true if there was another object that matched this criteria.</returns>
		*/
		public bool MoveNext() {
			if (listReader == null) {
				return false;
			}
			if (listReader.IsClosed || !listReader.Read()) {
				// At the end of the list the reader and command are released, so MoveNext keeps
				// returning false until the next ListNow.
				this.Dispose();
				return false;
			}
			return fLoaded = InternalLoad(listReader);
		}

		protected abstract void LoadNewKey();
		protected abstract Hashtable StorableData();
		protected abstract bool InternalLoad(RecordSet rs);

		public void Dispose() {
			if (listReader != null) {
				listReader.Dispose();
			}
			listReader = null;
			if (listCommand != null) {
				listCommand.Dispose();
			}
			listCommand = null;
		}
	}
}
