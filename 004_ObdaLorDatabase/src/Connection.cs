namespace ObdaLor.Database {
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Data.SqlClient;
	using System.Data.Odbc;
	using System.Text.RegularExpressions;
	using System.Threading;

	/// <summary>
	/// A connection to a database
	/// </summary>
	public sealed class Connection {
		/// <summary>
		/// The connection string this object uses for connections.
		/// </summary>
		private string sConnectionString;

		/// <summary>
		/// The actual connection to the database.
		/// </summary>
		private DbConnection oConnection;

		/// <summary>
		/// The number of places in the system that think they are using this object.
		/// </summary>
		private int cRefCount;

		/// <summary>
		/// The number of places that have an active connection to the database.
		/// </summary>
		private int cOpenCount;

		/// <summary>
		/// If true, this connection is allowed to begin transactions.
		/// </summary>
		internal bool fEnableTransactions;

		/// <summary>
		/// If the "Open" counter falls to zero, close this connection automatically
		/// </summary>
		private bool fClose;

		/// <summary>
		/// Database flavor of this connection
		/// </summary>
		private DatabaseEngine engine;

		/// <summary>
		/// Version of the database engine
		/// </summary>
		private Version engineVersion;
		/// <summary>
		/// Takes the first dotted number of two to four parts from a version string, e.g.
		/// "8.0.32-log" gives 8.0.32.
		/// </summary>
		private Regex re = new Regex(@"\d+\.\d+(\.\d+(\.\d+)?)?");

		//-------- Methods ---------

		/**
		<summary>
		Construct a new Connection object
		</summary>
		<param name="oConnection">A pre-created connection object</param>
		<param name="fEnableTransactions">If true, this connection is allowed to begin transactions</param>
		*/
		public Connection(DbConnection oConnection, bool fEnableTransactions) {
			this.fEnableTransactions = fEnableTransactions;
			this.sConnectionString = oConnection.ConnectionString;
			this.oConnection = oConnection;
		}

		/**
		<summary>
		Add a reference count to this object, representing another owner.
		Call Release when you are done with the object.
		</summary>
		<returns>The new reference count</returns>
		*/
		public int AddRef() {
			return Interlocked.Increment(ref this.cRefCount);
		}

		/**
		<summary>
		Release a reference count to this object.
		</summary>
		<returns>The new reference count</returns>
		*/
		public int Release() {
			return Interlocked.Decrement(ref this.cRefCount);
		}

		/// <summary>
		/// Every call adds a reference, even when the connection already exists; Close and Dispose
		/// each release one.
		/// </summary>
		internal DbConnection CreateConnection() {
			this.AddRef();
			if (oConnection == null) {
				oConnection = this.GetConnection();
				CheckDBVersions();
			}
			return oConnection;
		}

		/**
		<summary>
		Opens a connection to the database
		</summary>
		<returns>The database connection</returns>
		*/
		public DbConnection Open() {
			this.CreateConnection();
			// Only a connection this class opened itself is marked to be closed again when the
			// open count drops to zero.
			if (oConnection.State == ConnectionState.Closed) {
				fClose = true;
				oConnection.Open();
			}
			Interlocked.Increment(ref cOpenCount);
			return oConnection;
		}

		/**
		<summary>
		Close a connection to the database
		</summary>
		*/
		public void Close() {

			// The connection closes only when the last open is balanced and this class did the
			// opening.
			if (Interlocked.Decrement(ref cOpenCount) == 0 && fClose) {
				oConnection.Close();
			}
			this.Release();
		}

		/// <summary>
		/// Decide if a connection string is really an ODBC connection string.
		/// </summary>
		/// <param name="sConnectionString">The string to examine</param>
		/// <returns>True if this is an ODBC connection string.</returns>
		static bool IsOdbcConnectionString(string sConnectionString) {
			// Any brace in the string counts as ODBC, e.g. "Driver={SQL Server};...".
			return sConnectionString.IndexOf('{') >= 0;
		}


		/// <summary>
		/// Returns the connection that was given to us.
		/// </summary>
		/// <returns>A connection to the database</returns>
		private DbConnection GetConnection() {
				return (DbConnection)oConnection;
        }

		public DatabaseEngine Engine {
			get { return this.engine; }
			set { this.engine = value; }
		}

		/// <summary>
		/// MySQL is tested first, then Jet, then SQL Server; the first query that succeeds decides.
		/// If none does, the engine stays Unknown with version 0.0.0.0.
		/// </summary>
		private void CheckDBVersions() {
			try {
				this.oConnection.Open();
				engine = DatabaseEngine.Unknown;
				engineVersion = new Version(0,0,0,0);
				if (IsMySql()) {
					engine = DatabaseEngine.MySql;
					return;
				}
				if (IsJet()) {
					this.engine = DatabaseEngine.MicrosoftJet;
					return;
				}
				if (IsMsSql()) {
					this.engine = DatabaseEngine.MicrosoftSqlServer;
					return;
				}
			} finally {
				if (oConnection.State == ConnectionState.Open) {
					oConnection.Close();
				}
			}
        }

		private bool IsMsSql() {
			return IsDatabase("SELECT @@VERSION");
		}

		private bool IsJet() {
			return IsDatabase("SELECT Replace(TimeValue(DateCreate), ':', '.') FROM MSysObjects WHERE [Name] = 'MSysDb'");
		}

		private bool IsMySql() {
			return IsDatabase("SELECT VERSION();");
		}

		/// <summary>
		/// Any failure of the query means "not this engine". A result with no version number still
		/// counts as a match and leaves the version at 0.0.0.0.
		/// </summary>
		private bool IsDatabase(string sVersionSql) {
			DbCommand cmd = oConnection.CreateCommand();
			cmd.CommandText = sVersionSql;
			string sVersion;
			try {
				sVersion = (string)cmd.ExecuteScalar();
			} catch {
				return false;
			} finally {
				cmd.Dispose();
			}
			Match m = re.Match(sVersion ?? "");
			if (!m.Success) {
				return true;
			}
			this.engineVersion = new Version(m.Value);
			return true;
		}
	}
}
