/*
 * Holds the shared Connection and an optional transaction, and passes both to each Command it
 * creates. Statements run between BeginTransactions and CommitTransaction or RollbackTransaction
 * therefore join that transaction.
 */
namespace ObdaLor.Database {
	using System;
	using System.Data;
	using System.Data.Common;
	using Wasabi.Runtime;

	public class DatabaseSupport {
		private Connection oConnection;

		private DbTransaction transaction;

		protected DatabaseSupport(DbConnection conn, bool fEnableTransactions) {
			oConnection = new Connection(conn, fEnableTransactions);
		}

		protected DatabaseSupport(DatabaseSupport src) {
			// Shares the Connection, including its fEnableTransactions flag, but not the
			// transaction field.
			oConnection = src.oConnection;
		}

		protected Command GetCmd(string sQuery, string sParams) {
			return new Command(oConnection, transaction, sQuery, sParams);
		}

		protected void BeginTransactions(IsolationLevel level) {
			if (oConnection.fEnableTransactions) {
				try {
					transaction = oConnection.Open().BeginTransaction(level);
				} catch (Exception ex) {
					if (ex.Message.Contains("Transactions are not enabled")) {
						// The flag lives on the shared Connection, so afterwards every object
						// using it skips transactions and Commit/Rollback do nothing.
						oConnection.fEnableTransactions = false;
						transaction = null;
					} else {
						throw;
					}
				}
			}
		}

		protected void CommitTransaction() {
			if (oConnection.fEnableTransactions) {
				transaction.Commit();
				transaction = null;
			}
		}

		protected void RollbackTransaction() {
			if (oConnection.fEnableTransactions) {
				transaction.Rollback();
				transaction = null;
			}
		}

		protected void ReleaseConnection() {
			oConnection.Release();
		}

		protected void AddRefConnection() {
			oConnection.AddRef();
		}
	}
}
