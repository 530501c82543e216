using System;
using System.Data.Common;
using System.Threading;

namespace Wasabi.Runtime.ADO {
	internal static class Util {
		/// <summary>
		/// Runs the statement again, up to three times in all, when the database picked it as a
		/// deadlock victim (SQL Server 1205, MySQL 1213); any other error passes through.
		/// </summary>
		internal static void RerunIfDeadlock(Functional.Sub sub) {
			for (int cTry = 1; ; cTry++) {
				try {
					sub();
					return;
				}
				catch (DbException ex) {
					if (cTry >= 3 || !IsDeadlock(ex))
						throw;
					Thread.Sleep(100 * cTry);
				}
			}
		}

		private static bool IsDeadlock(DbException ex) {
			System.Data.SqlClient.SqlException sql = ex as System.Data.SqlClient.SqlException;
			MySql.Data.MySqlClient.MySqlException my = ex as MySql.Data.MySqlClient.MySqlException;
			return (sql != null && sql.Number == 1205) || (my != null && my.Number == 1213);
		}
	}
}
