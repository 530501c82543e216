/*
 * Runs one parameterized SQL statement on a shared Connection. The caller fills 1-based slots with
 * SetParam, then an Execute method builds the provider command on first use, opens the connection,
 * runs it and closes it again. The type string has one letter per parameter, and "@1", "@2"... in
 * the text are rewritten to the detected provider's placeholder syntax. Dispose releases the
 * connection references the command took.
 */
namespace ObdaLor.Database {
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Data.SqlClient;
	using System.Data.Odbc;
	using System.Collections;
	using System.Text;
	using System.Text.RegularExpressions;
	using Wasabi.Runtime;

	public class Command : IDisposable {
		private readonly Connection oConnection;
		private readonly DbTransaction transaction;
		private readonly string sQuery;
		private readonly string sParams;
		private DbCommand cmd;
		/// <summary>
		/// One slot per letter of sParams, filled by SetParam and copied into the provider
		/// parameters by Create.
		/// </summary>
		private ArrayList rgParams = new ArrayList();
		public static readonly string[] Letters = "a|b|c|d|e|f|g|h|i|j|k|l|m|n|o|p|q|r|s|t|u|v|w|x|y|z".Split('|');

		public Command(Connection connection, DbTransaction transaction, string query, string parameters) {
			this.oConnection = connection;
			this.transaction = transaction;
			this.sQuery = query;
			this.sParams = parameters;
			this.oConnection.AddRef();
			for (int i = 0; i < sParams.Length; ++i) {
				rgParams.Add(null);
			}
		}

		/// <summary>
		/// Later calls only refresh the values, so the same Command can run again after new
		/// SetParam calls without rebuilding its text or parameters.
		/// </summary>
		private void Create() {
			int i;
			if (cmd != null) {
				for (i = 0; i < sParams.Length; ++i) {
					cmd.Parameters[i].Value = rgParams[i];
				}
				return;
			}
			// CreateConnection adds a Connection reference, which the conditional Release in
			// Dispose balances.
			cmd = oConnection.CreateConnection().CreateCommand();
			if (transaction != null) {
				cmd.Transaction = transaction;
			}
			cmd.CommandText = sQuery;
			cmd.CommandType = CommandType.Text;
			bool isMyFreakingSQLAgain = cmd.GetType().Namespace.StartsWith("MySql.Data");
			bool isMyFreakinSQLServer = cmd.GetType().Namespace.StartsWith(typeof(SqlConnection).Namespace);
			for (i = 0; i < sParams.Length; ++i) {
				if (isMyFreakingSQLAgain) {
					// The MySQL driver requires '?' parameters
					cmd.CommandText = cmd.CommandText.Replace("@" + (i+1), "?" + (i+1));
					// On the MySql.Data provider, parameters are added by reflection with only a
					// name and a value, so the type letters are not applied.
					ObjectHelper.Execute(cmd.Parameters, "AddWithValue", new object[] { "?" + (i+1), rgParams[i] });
				} else {
					DbParameter param = cmd.CreateParameter();
					param.ParameterName = "@" + (i+1);
					// Other non-SqlClient providers use positional "?", so parameters must be
					// added in the order they appear in the text. "@1" replacement leaves
					// "@10" alone.
					if (!isMyFreakinSQLServer) {
						// The non-native database drivers must use '?'
						cmd.CommandText = Regex.Replace(cmd.CommandText, "@" + (i + 1) + "(?![0-9])", "?");
					}
					param.Direction = ParameterDirection.Input;
					param.Value = rgParams[i];
					// Any letter other than I, S, D or B throws. Int32 and String get sizes 4 and
					// 255, and binary data gets 8000.
					switch (sParams[i]) {
						case 'I':
							param.DbType = DbType.Int32;
							param.Size = 4;
							break;
						case 'S':
							param.DbType = DbType.String;
							param.Size = 255;
							break;
						case 'D':
							param.DbType = DbType.Date;
							break;
						case 'B':
							if (cmd.Connection is System.Data.Odbc.OdbcConnection) {
								((OdbcParameter)param).OdbcType = OdbcType.VarBinary;
							} else {
								param.DbType = DbType.Binary;
							}
							param.Size = 8000;
							break;
						default:
							throw new System.InvalidOperationException(string.Format("Unsupported parameter type string '{0}'", sParams[i]));
					}
					cmd.Parameters.Add(param);
				}
			}
		}

		/// <summary>
		/// Builds a DataException listing the SQL, the type string, each bound value (strings
		/// quoted, null as NULL) and the server version, and keeps the provider error as the inner
		/// exception.
		/// </summary>
		private Exception Exception(Exception inner) {
			StringBuilder message = new StringBuilder();
			message.AppendLine(inner.Message);
			message.AppendLine("SQL: " + sQuery);
			message.AppendLine("Params: " + sParams);
			if (cmd != null) {
				foreach (IDataParameter param in cmd.Parameters) {
					message.Append("    " + param.ParameterName + "=");
					object oValue = param.Value;
					if (oValue == null) {
						message.Append("NULL");
					} else if (oValue is string) {
						message.Append("'" + oValue + "'");
					} else {
						message.Append(oValue);
					}
					message.AppendLine();
				}
				message.AppendLine("DBServer: " + this.cmd.Connection.ServerVersion);
			}
			return new DataException(message.ToString(), inner);
		}

		public RecordSet Execute() {
			Create();
			oConnection.Open();
			try {
				// On success the connection stays open until the returned RecordSet is disposed.
				return new RecordSet(oConnection, cmd.ExecuteReader(CommandBehavior.SingleResult));
			} catch (Exception inner) {
				Exception ex = Exception(inner);
				// A failed reader never reaches RecordSet.Dispose, so the Open above is undone
				// here.
				oConnection.Close();
				throw ex;
			}
		}

		/// <summary>
		/// Releases twice when Create ran: once for its CreateConnection and once for the
		/// constructor's AddRef.
		/// </summary>
		public void Dispose() {
			if (cmd != null) {
				cmd.Dispose();
				this.oConnection.Release();
			}
			this.oConnection.Release();
		}

		public void ExecuteNonQuery() {
			Create();
			oConnection.Open();
			try {
				cmd.ExecuteNonQuery();
			} catch (Exception ex) {
				throw Exception(ex);
			} finally {
				oConnection.Close();
			}
		}

		private object ExecuteScalar() {
			Create();
			oConnection.Open();
			try {
				return cmd.ExecuteScalar();
			} catch (Exception ex) {
				throw Exception(ex);
			} finally {
				oConnection.Close();
			}
		}

		internal void SetParam(int p, object value) {
			// Numbered from 1 as in the SQL text, so SetParam(1, x) fills slot 0.
			rgParams[p-1] = value;
		}

		public int ExecuteScalarInt32(int nDefault) {
			object o = this.ExecuteScalar();
			// No row gives null and a NULL column gives DBNull, and both yield nDefault.
			if (o == null) {
				return nDefault;
			}
			if (o is DBNull) {
				return nDefault;
			}
			// Convert.ChangeType also accepts other numeric types; for example, a long 3 becomes
			// the int 3.
			return (int)Convert.ChangeType(o, typeof(Int32));
		}
	}
}
