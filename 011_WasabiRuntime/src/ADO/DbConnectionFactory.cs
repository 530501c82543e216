using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Security;
using System.Security.Permissions;
using MySql.Data.MySqlClient;

namespace Wasabi.Runtime.ADO {
	/// <summary>
	/// Picks the ADO.NET provider for an ADO-style connection string.
	/// </summary>
	internal static class DbConnectionFactory {
		/// <summary>
		/// "Provider=..." is OLE DB; "Driver={MySQL ...}" is MySQL through MySql.Data, with the
		/// keys MySql.Data knows; any other "Driver=" is ODBC; Initial Catalog, Integrated Security
		/// or Trusted_Connection mean SQL Server; anything else is MySQL.
		/// </summary>
		public static DbConnection GetConnection(string connectionString) {
			DbConnectionStringBuilder cs = new DbConnectionStringBuilder();
			cs.ConnectionString = connectionString;
			if (cs.ContainsKey("Provider"))
				return new OleDbConnection(connectionString);
			if (cs.ContainsKey("Driver") && !Conversion.CStr(cs["Driver"]).ToLowerInvariant().Contains("mysql"))
				return new OdbcConnection(connectionString);
			if (cs.ContainsKey("Initial Catalog") || cs.ContainsKey("Integrated Security") || cs.ContainsKey("Trusted_Connection"))
				return new SqlConnection(connectionString);
			MySqlConnectionStringBuilder my = new MySqlConnectionStringBuilder();
			foreach (string key in cs.Keys) {
				try {
					my[key] = cs[key];
				}
				catch (ArgumentException) {
					// ODBC-only keys such as Driver and Option
				}
			}
			return new MySqlConnection(my.ConnectionString);
		}

		public static bool IsMySql(DbConnection connection) {
			return connection is MySqlConnection;
		}

		public static bool IsSqlite(DbConnection connection) {
			return connection != null && connection.GetType().FullName.ToLowerInvariant().Contains("sqlite");
		}

		public static DbDataAdapter GetDataAdapter(DbCommand cmd) {
			DbDataAdapter adapter = DbProviderFactories.GetFactory(cmd.Connection).CreateDataAdapter();
			adapter.SelectCommand = cmd;
			return adapter;
		}

		/// <summary>
		/// Lets the adapter write its table's changes back.
		/// </summary>
		public static DbCommandBuilder GetCommandBuilder(DbDataAdapter adapter) {
			DbCommandBuilder builder = DbProviderFactories.GetFactory(adapter.SelectCommand.Connection).CreateCommandBuilder();
			builder.DataAdapter = adapter;
			return builder;
		}

		/// <summary>
		/// The permission the provider demands, for Command to assert before it runs; null for
		/// providers that demand none.
		/// </summary>
		public static PermissionSet GetDataPermissions(DbConnection connection) {
			PermissionSet set = new PermissionSet(PermissionState.None);
			if (connection is SqlConnection)
				set.AddPermission(new SqlClientPermission(PermissionState.Unrestricted));
			else if (connection is OleDbConnection)
				set.AddPermission(new OleDbPermission(PermissionState.Unrestricted));
			else if (connection is OdbcConnection)
				set.AddPermission(new OdbcPermission(PermissionState.Unrestricted));
			else
				return null;
			return set;
		}

		/// <summary>
		/// Whether the runtime owns the object and may dispose it.
		/// </summary>
		public static bool ShouldDispose(object o) {
			return o is IDisposable;
		}
	}
}
