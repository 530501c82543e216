using System;
using System.Data.Common;
using System.Collections;

namespace ObdaLor.Database {
	public class IndexFileFactory : DatabaseSupport, IDisposable {
		public IndexFileFactory(DbConnection connection, bool fEnableTransactions) : base(connection, fEnableTransactions) {
			this.AddRefConnection();
		}

		/// <summary>
		/// Generation numbers: a file is visible in generation g when ixFirstGeneration &lt;= g
		/// &lt;= ixLastGeneration.
		/// </summary>
		private bool inTransaction = false;
		private int? _ixGeneration = null;
		private int ixGeneration {
			get {
				if (_ixGeneration != null) {
					return (int)_ixGeneration;
				}

				Setting config = new Setting(this);
				int ixGeneration;
				// A missing or non-numeric stored generation is treated as 0.
				if (!int.TryParse(config.LoadSingle("ixIndexGeneration", "0"), out ixGeneration)) {
					ixGeneration = 0;
				}
				this._ixGeneration = ixGeneration;
				return ixGeneration;
			}
			set{
				this._ixGeneration = value;
			}
		}

		public int GetGeneration() {
			return this.ixGeneration;
		}

		public IndexFile[] GetFiles(string sPrefix, bool fIncludeAllGenerations) {
			using (IndexFile file = new IndexFile(this)) {
				if (fIncludeAllGenerations) {
					// This branch picks rows of sPrefix visible in at least one generation.
					file.ListNow("ixFirstGeneration <= ixLastGeneration AND sPrefix = @1", "S", sPrefix ?? "");
				} else {
					file.ListNow(string.Format("ixFirstGeneration <= {0} AND ixLastGeneration >= {0} AND sPrefix = '{1}'", ixGeneration, (sPrefix ?? "").Replace("'", "''")));
				}
				ArrayList rgFile = new ArrayList();
				while (file.MoveNext()) {
					// Clones are taken because the enumerating record is overwritten on every row.
					rgFile.Add(file.Clone());
				}
				return (IndexFile[])rgFile.ToArray(typeof(IndexFile));
			}
		}

		public IndexFile GetFile(int ixIndexFile) {
			return new IndexFile(this, ixIndexFile);
		}

		/// <summary>
		/// Create a new file that exists in the incomplete new index. CommitWork() must be called to make the new file visible.
		/// </summary>
		/// <param name="sPrefix">The name classifier for this file. Typically the type of document this file represents.</param>
		/// <param name="sFilename">The name of the actual file</param>
		public IndexFile CreateFile(string sPrefix, string sFilename) {
			return new IndexFile(this, sPrefix, sFilename, this.ixGeneration);
		}

		/// <summary>
		/// Begin creating a new version of the index, based off the existing index.
		/// All changes are made to the new version.
		/// </summary>
		/// <returns>true</returns>
		public bool BeginIndexTransaction() {
			// Any earlier unfinished build is rolled back before a new one starts.
			if (inTransaction) {
				throw new System.InvalidOperationException("Index transactions are not reentrant");
			}
			this.RollbackIndexTransaction();
			inTransaction = true;

			// Every file live in the current generation is carried forward into the next one, e.g.
			// rows ending at 5 now end at 6.
			using (Command cmd = this.GetCmd("UPDATE IndexFile SET ixLastGeneration = ixLastGeneration + 1 WHERE ixLastGeneration = @1", "I")) {
				cmd.SetParam(1, ixGeneration);
				cmd.ExecuteNonQuery();
			}
			this.ixGeneration = ixGeneration + 1;
			return true;
		}

		public bool RollbackIndexTransaction() {
			// Clearing the cache makes the next read take the committed generation from settings.
			this._ixGeneration = default(int?);

			// Rows reaching past the committed generation are pulled back to it, undoing both
			// carry-forward and new files. A new file that started there ends up with first > last
			// and so is hidden.
			using (Command cmd = this.GetCmd("UPDATE IndexFile SET ixLastGeneration = @1 WHERE ixLastGeneration > @2", "II")) {
				cmd.SetParam(1, ixGeneration);
				cmd.SetParam(2, ixGeneration);
				cmd.ExecuteNonQuery();
			}

			inTransaction = false;
			return true;
		}

		public bool CommitIndexTransaction() {
			if (!inTransaction) {
				throw new System.InvalidOperationException("Cannot Commit empty transaction");
			}

			Setting config = new Setting(this);
			// Storing the new number is the commit point: from then on readers use the new
			// generation.
			config["ixIndexGeneration"] = ixGeneration.ToString();
			config.Commit();
			inTransaction = false;
			return true;
		}

		public void Dispose() {
			this.ReleaseConnection();
		}

	}
}
