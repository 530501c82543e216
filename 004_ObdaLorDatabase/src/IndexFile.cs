/*
 * Stores one file record of a generational index in the IndexFile table, with its pages in
 * IndexFilePage and a lock key. A record is visible in generation g when ixFirstGeneration <= g <=
 * ixLastGeneration. LoadByPrefixAndFilename finds or creates the record for one generation.
 * ActiveRecord.Commit inserts the record while ixIndexFile is -1 and updates it after that.
 */
using System;
using System.Collections;
using System.Data;

namespace ObdaLor.Database {

	public class IndexFile : ActiveRecord {
		/// <summary>
		/// -1 marks a record not yet stored; Commit then inserts it and reads the key back through
		/// LoadNewKey.
		/// </summary>
		public int ixIndexFile = -1;
		public string sPrefix = "";
		public string sFilename = "";
		public int nLastModifiedLo = 0;
		public int nLastModifiedHi = 0;
		public int cbLengthLo = 0;
		public int cbLengthHi = 0;
		public int ixFirstGeneration = 1;
		public int ixLastGeneration = 1;

		protected IndexFile(IndexFile src)
			: base(src) {
			this.ixIndexFile = src.ixIndexFile;
			this.sPrefix = src.sPrefix;
			this.sFilename = src.sFilename;
			this.nLastModifiedLo = src.nLastModifiedLo;
			this.nLastModifiedHi = src.nLastModifiedHi;
			this.cbLengthLo = src.cbLengthLo;
			this.cbLengthHi = src.cbLengthHi;
			this.ixFirstGeneration = src.ixFirstGeneration;
			this.ixLastGeneration = src.ixLastGeneration;
		}

		public IndexFile(DatabaseSupport oConnectionSrc)
			: base(oConnectionSrc, "IndexFile") {
		}

		public IndexFile(DatabaseSupport oConnectionSrc, int ixIndexFile)
			: base(oConnectionSrc, "IndexFile", ixIndexFile) {
		}

		public IndexFile(DatabaseSupport oConnectionSrc, string sPrefix, string sFilename, int ixGeneration)
			: base(oConnectionSrc, "IndexFile") {
			this.LoadByPrefixAndFilename(sPrefix, sFilename, ixGeneration);
		}

		public void LoadByPrefixAndFilename(string sPrefix, string sFilename, int ixGeneration) {
			this.LoadByPrefixAndFilename(sPrefix, sFilename, ixGeneration, true);
		}

		public void LoadByPrefixAndFilename(string sPrefix, string sFilename, int ixGeneration, bool fCommit) {
			// If several rows match, only the first one read is loaded.
			using (Command cmd = this.GetCmd("SELECT * FROM IndexFile WHERE sPrefix = @1 AND sFilename = @2 And ixFirstGeneration <= @3 And ixLastGeneration >= @4", "SSII")) {
				cmd.SetParam(1, sPrefix);
				cmd.SetParam(2, sFilename);
				cmd.SetParam(3, ixGeneration);
				cmd.SetParam(4, ixGeneration);
				using (RecordSet rs = cmd.Execute()) {
					if (rs.Read()) {
						this.InternalLoad(rs);
						return;
					}
				}
			}

			// No row covers this generation, so the object becomes a new record spanning only that
			// one; for example, generation 4 gives first = last = 4.
			this.sPrefix = sPrefix;
			this.sFilename = sFilename;
			this.ixFirstGeneration = ixGeneration;
			this.ixLastGeneration = ixGeneration;

			if (fCommit) {
				// With ixIndexFile still -1 this inserts, and LoadNewKey then calls back here with
				// fCommit false to fetch the new key.
				this.Commit();
			} else {
				// LoadNewKey reads this to detect that the inserted row was not found.
				fLoaded = false;
			}
		}

		public IndexFile Clone() {
			return new IndexFile(this);
		}

		public void Delete() {
			// Drops the record from its newest generation: first 3 and last 5 become last 4, so
			// the record stays visible in generations 3 and 4 only.
			this.ixLastGeneration = ixLastGeneration - 1;
			this.Commit();
		}

		/// <summary>
		/// A new IndexFile that doesn't belong to any generation is not stored.
		/// </summary>
		protected override bool ActiveRecord_BeforeCommit() {
			// Skips writing only an unsaved record whose range is empty (for example, first 5 and
			// last 4); a stored record is always written.
			return ixIndexFile != -1 || this.ixFirstGeneration <= ixLastGeneration;
		}

		public byte[] GetPage(int n, int size) {
			// The transaction is only read through, and the finally below always rolls it back.
			this.BeginTransactions(IsolationLevel.ReadUncommitted);
			try {
				using (Command cmd = this.GetCmd("SELECT sPage FROM IndexFilePage WHERE ixIndexFile = @1 AND nPage = @2", "II")) {
					cmd.SetParam(1, ixIndexFile);
					cmd.SetParam(2, n);
					using (RecordSet rs = cmd.Execute()) {
						if (rs.Read()) {
							byte[] rgData = new byte[size];
							rs.GetBytes(0, 0, rgData, 0, size);
							return rgData;
						}
					}
					// No row for page n gives null.
					return null;
				}
			} finally {
				this.RollbackTransaction();
			}
		}

		public void SetPage(int n, byte[] rgData) {
			if (this.ixFirstGeneration > this.ixLastGeneration) {
				return;
			}

			this.BeginTransactions(IsolationLevel.ReadUncommitted);
			try {
				// Replacing a page is a delete followed by an insert, so both run in one
				// transaction and any failure rolls both back before rethrowing.
				using (Command cmd = this.GetCmd("DELETE FROM IndexFilePage WHERE ixIndexFile = @1 AND nPage = @2", "II")) {
					cmd.SetParam(1, ixIndexFile);
					cmd.SetParam(2, n);
					cmd.ExecuteNonQuery();
				}
				using (Command cmd = this.GetCmd("INSERT INTO IndexFilePage (ixIndexFile, nPage, sPage) VALUES (@1, @2, @3)", "IIB")) {
					cmd.SetParam(1, ixIndexFile);
					cmd.SetParam(2, n);
					cmd.SetParam(3, rgData);
					cmd.ExecuteNonQuery();
				}
				this.CommitTransaction();
			} catch {
				this.RollbackTransaction();
				throw;
			}
		}

		/// <summary>
		/// Attempt to lock this file, recording when the lock expires.
		/// The lock is only taken if nobody else holds it.
		/// </summary>
		/// <param name="sKey">A unique identifier like UserID+ComputerID</param>
		/// <param name="timeout">How long to hold the lock if we can.</param>
		/// <returns>true if we hold the lock</returns>
		public bool Lock(string sKey, TimeSpan timeout) {
			// The update only takes an empty or NULL lock key, so a key held by another caller
			// stays untouched.
			using (Command cmd = this.GetCmd("UPDATE IndexFile SET sLockKey = @1, dtExpires = @2 WHERE ixIndexFile = @3 AND (sLockKey = '' OR sLockKey IS NULL)", "SDI")) {
				DateTime dtExpires = DateTime.Now + timeout;
				// The expiry is stored in UTC; the queries in this class never read dtExpires
				// back.
				dtExpires = dtExpires.ToUniversalTime();
				cmd.SetParam(1, sKey);
				cmd.SetParam(2, dtExpires);
				cmd.SetParam(3, ixIndexFile);
				cmd.ExecuteNonQuery();
			}
			// Counts rows now holding sKey, so the result is true both when the update just took
			// the lock and when sKey already held it.
			using (Command cmd = this.GetCmd("SELECT COUNT(*) FROM IndexFile WHERE ixIndexFile = @1 AND sLockKey = @2 ", "IS")) {
				cmd.SetParam(1, ixIndexFile);
				cmd.SetParam(2, sKey);
				return cmd.ExecuteScalarInt32(0) > 0;
			}

		}

		public void Unlock() {
			// Clears the key whoever holds it and leaves dtExpires unchanged.
			using (Command cmd = GetCmd("UPDATE IndexFile SET sLockKey = '' WHERE ixIndexFile = @1", "I")) {
				cmd.SetParam(1, ixIndexFile);
				cmd.ExecuteNonQuery();
			}
		}

		public bool IsLocked() {
			using (Command cmd = GetCmd("SELECT COUNT(*) FROM IndexFile WHERE ixIndexFile = @1 AND sLockKey <> '' AND sLockKey IS NOT NULL", "I")) {
				cmd.SetParam(1, ixIndexFile);
				return cmd.ExecuteScalarInt32(0) > 0;
			}
		}

		public bool IsLockStillValid(string sKey) {
			using (Command cmd = this.GetCmd("SELECT COUNT(*) FROM IndexFile WHERE ixIndexFile = @1 AND sLockKey = @2 ", "IS")) {
				cmd.SetParam(1, ixIndexFile);
				cmd.SetParam(2, sKey);
				return cmd.ExecuteScalarInt32(0) > 0;
			}
		}

		protected override bool InternalLoad(RecordSet rs) {
			this.ixIndexFile = Convert.ToInt32(rs["ixIndexFile"]);
			this.sPrefix = ((string)rs["sPrefix"]);
			this.sFilename = ((string)rs["sFilename"]);
			this.nLastModifiedLo = Convert.ToInt32(rs["nLastModifiedLo"]);
			this.nLastModifiedHi = Convert.ToInt32(rs["nLastModifiedHi"]);
			this.cbLengthLo = Convert.ToInt32(rs["cbLengthLo"]);
			this.cbLengthHi = Convert.ToInt32(rs["cbLengthHi"]);
			this.ixFirstGeneration = Convert.ToInt32(rs["ixFirstGeneration"]);
			this.ixLastGeneration = Convert.ToInt32(rs["ixLastGeneration"]);
			// LoadByPrefixAndFilename does not set fLoaded itself when it finds a row, so it
			// relies on this assignment.
			return fLoaded = true;
		}

		protected override int ixKey {
			get {
				return ixIndexFile;
			}
			set {
				ixIndexFile = value;
			}
		}

		/// <summary>
		/// Load the id of a newly-created IndexFile from its (prefix, filename, generation) tuple
		/// </summary>
		protected override void LoadNewKey() {
			// Looks up the row Commit has just inserted by prefix, filename and ixFirstGeneration;
			// InternalLoad then fills ixIndexFile.
			LoadByPrefixAndFilename(sPrefix, sFilename, this.ixFirstGeneration, false);
			if (!fLoaded) {
				throw new System.InvalidOperationException("Cannot find ixIndexFile");
			}
		}

		protected override Hashtable StorableData() {
			// ixIndexFile is left out, so an INSERT lets the database assign it and an UPDATE
			// never changes it. Every value is an int or a string, the only types
			// ActiveRecord.Commit binds.
			Hashtable ht = new Hashtable();
			ht["sPrefix"] = sPrefix;
			ht["sFilename"] = sFilename;
			ht["nLastModifiedLo"] = nLastModifiedLo;
			ht["nLastModifiedHi"] = nLastModifiedHi;
			ht["cbLengthLo"] = cbLengthLo;
			ht["cbLengthHi"] = cbLengthHi;
			ht["ixFirstGeneration"] = ixFirstGeneration;
			ht["ixLastGeneration"] = ixLastGeneration;
			return ht;
		}
	}
}
