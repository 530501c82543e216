/*
 * Wraps one parameterized SQL command. Callers set sSQL and sParamTypes, and the first call to any
 * parameter or execute method builds the command on the global connection, with one input
 * parameter per type letter. SetParam fills values by 1-based index and keeps a text log of them.
 * The execute methods add that log to error text, with the SQL and the type string, then reset it.
 * Execute and ExecuteNonQuery also clear caches through the global ClearBySQL keyed by the SQL
 * text, and most failures end in error number 200 with that text.
 */
using System;
using System.Collections;
using System.Data;

using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

// Wrapper to ADO to make it easier to execute SQL commands.
// Also clears sql caches dependent on the sql.

namespace ObdaLor.DrataRa {
	internal class CCmd
	{
		/// <summary>
		/// Read when the command is first built, so edits after that reach the command only through
		/// OverrideSQL. It is also the key for cache clearing and part of every error message.
		/// </summary>
		public string sSQL;
		public string sParamTypes;
		/// <summary>
		/// Stays null until CreateAdoCmd runs, then is built once and reused for every execute.
		/// </summary>
		private Wasabi.Runtime.ADO.Command adocmd;
		/// <summary>
		/// Holds one "ix: value" line per SetParam call. It is emptied when the command is built
		/// and after each execute method except ExecuteKeyset.
		/// </summary>
		private string sDebugParams;

		public CCmd()
		{
			sSQL = "";
			sParamTypes = "";
			adocmd = null;
			sDebugParams = "";
		}

		/// <summary>
		/// Returns at once when the command exists, so every public entry point calls it first
		/// without rebuilding.
		/// </summary>
		private void CreateAdoCmd()
		{
			Wasabi.Runtime.ADO.Command cmd = null;
			int i = 0;
			string sType = null;
			string sName = null;
			int iLength = 0;
			int stop = 0;
			int step = 0;

			if ((adocmd != null)) {
				return;
			}

			sDebugParams = "";

			adocmd = new Wasabi.Runtime.ADO.Command();
			cmd = adocmd;
			cmd.ActiveConnection = __Global.__Current.dbGlobal;
			cmd.CommandText = sSQL;
			// Mid is 1-based, so the loop runs from 1 to Len. Letters outside I, S, A, D, F, B and
			// T add no parameter, so later names follow string position while collection indexes
			// do not. With "IXS", Param3 sits at collection index 1, which SetParam reaches as ix
			// 2.
			iLength = Wasabi.Runtime.Strings.Len(sParamTypes);
			i = 1;
			stop = iLength;
			step = 1;
			for (i = 1; (i <= stop); i += step) {
				sType = Wasabi.Runtime.Strings.Mid(sParamTypes, i, 1);
				sName = "Param" + Wasabi.Runtime.Conversion.CStr(i);
				switch (sType) {
					case "I":
						cmd.Parameters.Append(cmd.CreateParameter(sName, 3, 1, null, System.DBNull.Value));
						break;
					case "S":
						// The S type code comes from the global g_UnicodeChar, so this letter's
						// type depends on that setting.
						cmd.Parameters.Append(cmd.CreateParameter(sName, __Global.__Current.g_UnicodeChar, 1, 255, System.DBNull.Value));
						break;
					case "A":
						cmd.Parameters.Append(cmd.CreateParameter(sName, 200, 1, 255, System.DBNull.Value));
						break;
					case "D":
						cmd.Parameters.Append(cmd.CreateParameter(sName, 135, 1, null, System.DBNull.Value));
						break;
					case "F":
						cmd.Parameters.Append(cmd.CreateParameter(sName, 5, 1, null, System.DBNull.Value));
						break;
					case "B":
						cmd.Parameters.Append(cmd.CreateParameter(sName, 128, 1, null, System.DBNull.Value));
						break;
					case "T":
						cmd.Parameters.Append(cmd.CreateParameter(sName, 203, 1, null, System.DBNull.Value));
						break;
				}
			}
		}

		/// <summary>
		/// Changes the type of the already-built parameter at 1-based ix. It handles I, S, A, D, F
		/// and B, and any other letter leaves the type as it was.
		/// </summary>
		public void RefreshParam(int ix, string sParamType)
		{
			Wasabi.Runtime.ADO.Parameter param = null;

			CreateAdoCmd();
			param = adocmd[ix - 1];

			switch (sParamType) {
				case "I":
					param.Type = 3;
					break;
				case "S":
					param.Type = __Global.__Current.g_UnicodeChar;
					break;
				case "A":
					param.Type = 200;
					break;
				case "D":
					param.Type = 135;
					break;
				case "F":
					param.Type = 5;
					break;
				case "B":
					param.Type = 128;
					break;
			}
		}

		public void SetParam(int ix, object value)
		{
			System.DateTime dtEmpty;
			dtEmpty = new System.DateTime(0);
			string s = null;

			CreateAdoCmd();
			// For a parameter with the D type code, a Date equal to vbInvalidDate is sent as
			// DBNull. That sentinel date therefore stores NULL instead of a value.
			if (((adocmd.Parameters[ix - 1].Type == 135) && (Wasabi.Runtime.Information.TypeName(value) == "Date"))) {
				dtEmpty = (System.DateTime)value;
				if (dtEmpty == Wasabi.Runtime.Information.vbInvalidDate) {
					value = System.DBNull.Value;
				}
			}

			adocmd[ix - 1].Value = value;

			// Values longer than 100 characters are shortened in the log only. For example, a
			// 250-character value logs its first 100 characters and then "... (250 characters)".
			// Setting the same ix twice logs two lines.
			if (Wasabi.Runtime.Information.IsDbNull(value)) {
				sDebugParams = sDebugParams + ix + ": NULL " + Wasabi.Runtime.Strings.vbCrLf;
			} else {
				s = Wasabi.Runtime.Conversion.CStr(value);
				if (Wasabi.Runtime.Strings.Len(s) > 100) {
					s = Wasabi.Runtime.Strings.Left(s, 100) + "... (" + Wasabi.Runtime.Strings.Len(s) + " characters)";
				}

				sDebugParams = sDebugParams + ix + ": " + s + Wasabi.Runtime.Strings.vbCrLf;
			}
		}

		/// <summary>
		/// Runs the command and never raises. On success it returns the recordset and sets sError
		/// to empty. On failure it returns null, and sError holds the description, SQL, type
		/// string, parameter log and stack trace. It clears the parameter log in both cases.
		/// </summary>
		private Wasabi.Runtime.ADO.RecordSet InternalExecute(ref string sError)
		{
			Wasabi.Runtime.Error err1 = new Wasabi.Runtime.Error();
			Wasabi.Runtime.ADO.RecordSet rs = null;

			rs = null;
			err1.Resume = true;
			System.Exception z1;
			try {
				rs = adocmd.Execute(null, null, 1);
			} catch(System.Exception ex1) {
				z1 = ex1;
				err1.LoadFromException(z1);
			}

			try {
				if (err1.Number != 0) {
					try {
						sError = err1.Description + Wasabi.Runtime.Strings.vbCrLf + "SQL: " + sSQL + Wasabi.Runtime.Strings.vbCrLf + "Params: " + sParamTypes + Wasabi.Runtime.Strings.vbCrLf + sDebugParams + Wasabi.Runtime.Strings.vbCrLf + err1.StackTrace;
					} catch(System.Exception ex2) {
						z1 = ex2;
						err1.LoadFromException(z1);
					}
				} else {
					try {
						sError = "";
					} catch(System.Exception ex3) {
						z1 = ex3;
						err1.LoadFromException(z1);
					}
				}
			} catch(System.Exception ex4) {
				z1 = ex4;
				err1.Resume = true; 
				if (err1.Resume) {
					err1.LoadFromException(z1);
				} else {
					throw;
				}
			}

			try {
				sDebugParams = "";
			} catch(System.Exception ex5) {
				z1 = ex5;
				err1.LoadFromException(z1);
			}

			// Resets the error state so the caught error does not carry over to the caller.
			err1.Resume = false; 
			err1.Clear();
			return rs;
		}

		/// <summary>
		/// Hands out the same command object this instance uses, building it first if needed.
		/// </summary>
		internal Wasabi.Runtime.ADO.Command GetCommand()
		{
			Wasabi.Runtime.ADO.Command cmd = null;
			CreateAdoCmd();
			cmd = adocmd;
			return cmd;
		}

		public Wasabi.Runtime.ADO.RecordSet Execute()
		{
			return Execute(CacheClear.All);
		}
		/// <summary>
		/// A missing level means CacheClear.All. The cache is cleared after the first attempt,
		/// whether it succeeded or not, and before any retry.
		/// </summary>
		public Wasabi.Runtime.ADO.RecordSet Execute([System.Runtime.InteropServices.Optional] System.Nullable<CacheClear> nCacheClearLevel)
		{
			string s = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			if (nCacheClearLevel.HasValue == false) nCacheClearLevel = CacheClear.All;
			CreateAdoCmd();
			rs = InternalExecute(ref s);
			ClearCacheDependencies(nCacheClearLevel.Value);
		
			// retry once on deadlock
			if (Wasabi.Runtime.Strings.Len(s) > 0) {
				if ((Wasabi.Runtime.Strings.InStr(s, "deadlocked", null) > 0)) {
					rs = InternalExecute(ref s);
				}
			}

			// bail out now if failed
			if (Wasabi.Runtime.Strings.Len(s) > 0) {
				// The message is the last attempt's full diagnostic text.
				Wasabi.Runtime.Error.RaiseException(200, "CCmd", s);
			}

			return rs;
		}

		public int ExecuteNonQuery()
		{
			return ExecuteNonQuery(CacheClear.All);
		}
		/// <summary>
		/// Returns the affected-row count. The cache is cleared before any error is raised, so a
		/// failed statement still clears it.
		/// </summary>
		public int ExecuteNonQuery([System.Runtime.InteropServices.Optional] System.Nullable<CacheClear> nCacheClearLevel)
		{
			Wasabi.Runtime.Error err1 = new Wasabi.Runtime.Error();
			string sError = null;
			int nAffected = 0;
			int RetVal = 0;

			if (nCacheClearLevel.HasValue == false) nCacheClearLevel = CacheClear.All;
			RetVal = 0;
			CreateAdoCmd();
			err1.Resume = true;
			System.Exception z1;
			try {
				// On failure nAffected stays 0, but the raise below runs before it is returned.
				nAffected = adocmd.ExecuteNonQuery();
			} catch(System.Exception ex1) {
				z1 = ex1;
				err1.LoadFromException(z1);
			}

			try {
				if (err1.Number != 0) {
					try {
						sError = err1.Description + Wasabi.Runtime.Strings.vbCrLf + "SQL: " + sSQL + Wasabi.Runtime.Strings.vbCrLf + "Params: " + sParamTypes + Wasabi.Runtime.Strings.vbCrLf + sDebugParams;
					} catch(System.Exception ex2) {
						z1 = ex2;
						err1.LoadFromException(z1);
					}
				}
			} catch(System.Exception ex3) {
				z1 = ex3;
				err1.Resume = true;
				if (err1.Resume) {
					err1.LoadFromException(z1);
				} else {
					throw;
				}
			}

			try {
				sDebugParams = "";
			} catch(System.Exception ex4) {
				z1 = ex4;
				err1.LoadFromException(z1);
			}

			err1.Resume = false;
			err1.Clear();

			// clear the cache - always clear
			ClearCacheDependencies(nCacheClearLevel.Value);
		
			if (Wasabi.Runtime.Strings.Len(sError) > 0) {
				err1.Raise(200, "CCmd", sError);
			}
			RetVal = nAffected;

			return RetVal;
		}

		/// <summary>
		/// Passes vDefault through to the command's ExecuteScalar and does not touch the cache.
		/// </summary>
		public object ExecuteScalarDef(object vDefault)
		{
			Wasabi.Runtime.Error err1 = new Wasabi.Runtime.Error(); 
			string sError = null;
			object vValue = null;

			CreateAdoCmd();
			err1.Resume = true;
			System.Exception z1;
			try {
				vValue = adocmd.ExecuteScalar(vDefault);
			} catch(System.Exception ex1) {
				z1 = ex1;
				err1.LoadFromException(z1);
			}

			try {
				if (err1.Number != 0) {
					try {
						sError = err1.Description + Wasabi.Runtime.Strings.vbCrLf + "SQL: " + sSQL + Wasabi.Runtime.Strings.vbCrLf + "Params: " + sParamTypes + Wasabi.Runtime.Strings.vbCrLf + sDebugParams;
					} catch(System.Exception ex2) {
						z1 = ex2;
						err1.LoadFromException(z1);
					}
				}
			} catch(System.Exception ex3) {
				z1 = ex3;
				err1.Resume = true;
				if (err1.Resume) {
					err1.LoadFromException(z1);
				} else {
					throw;
				}
			}

			try {
				sDebugParams = "";
			} catch(System.Exception ex4) {
				z1 = ex4;
				err1.LoadFromException(z1);
			}

			err1.Resume = false;
			err1.Clear();

			if (Wasabi.Runtime.Strings.Len(sError) > 0) {
				err1.Raise(200, "CCmd", sError);
			}
			return vValue;
		}

		// Null if nothing found
        [Wasabi.Runtime.DeprecatedAttribute()]
		public object ExecuteScalar()
		{
			// Calls ExecuteScalarDef with DBNull as the default. An error raised there is caught
			// and wrapped again with the SQL header, by which time the parameter log is already
			// empty.
			Wasabi.Runtime.Error err1 = new Wasabi.Runtime.Error(); 
			string sError = null;
			object vValue = null;

			err1.Resume = true;
			System.Exception z1;
			try {
				vValue = ExecuteScalarDef(System.DBNull.Value);
			} catch(System.Exception ex1) {
				z1 = ex1;
				err1.LoadFromException(z1);
			}

			try {
				if (err1.Number != 0) {
					try {
						sError = err1.Description + Wasabi.Runtime.Strings.vbCrLf + "SQL: " + sSQL + Wasabi.Runtime.Strings.vbCrLf + "Params: " + sParamTypes + Wasabi.Runtime.Strings.vbCrLf + sDebugParams;
					} catch(System.Exception ex2) {
						z1 = ex2;
						err1.LoadFromException(z1);
					}
				}
			} catch(System.Exception ex3) {
				z1 = ex3;
				err1.Resume = true;
				if (err1.Resume) {
					err1.LoadFromException(z1);
				} else {
					throw;
				}
			}

			try {
				sDebugParams = "";
			} catch(System.Exception ex4) {
				z1 = ex4;
				err1.LoadFromException(z1);
			}

			err1.Resume = false;
			err1.Clear();

			if (Wasabi.Runtime.Strings.Len(sError) > 0) {
				err1.Raise(200, "CCmd", sError);
			}
			return vValue;
		}

		// If Execute scalar failed, will raise an exception
        [Wasabi.Runtime.SuppressUsageWarningAttribute()]
		public object ExecuteScalarRaiseError()
		{
			// Forwards to ExecuteScalar, which raises on failure.
			return ExecuteScalar();
		}

		// Returns 0 for NULL (assuming that's what you want or don't care)
		public int ExecuteScalarInt32()
		{
			// Uses 0 as the default.
			return ExecuteScalarInt32(0);
		}
		public int ExecuteScalarInt32([System.Runtime.InteropServices.Optional] System.Nullable<int> lDef)
		{
			int RetVal = 0;
			if (lDef.HasValue == false) lDef = 0;
			// lDef is passed to ExecuteScalarDef as its default, and whatever comes back goes
			// through CLng.
			RetVal = Wasabi.Runtime.Conversion.CLng(ExecuteScalarDef(lDef.Value));
			return RetVal;
		}

		/// <summary>
		/// Opens a global recordset from GetRS on the command and its connection. It has no error
		/// wrapping, does not clear the parameter log and does not clear the cache.
		/// </summary>
		public Wasabi.Runtime.ADO.RecordSet ExecuteKeyset()
		{
			Wasabi.Runtime.ADO.RecordSet rs = null;

			CreateAdoCmd();
			rs = __Global.__Current.GetRS();
			rs.Open(adocmd, adocmd.ActiveConnection, 1, 3);

			return rs;
		}

		/// <summary>
		/// Reads the first column of every row and joins the values with commas. For example, rows
		/// 5, 7 and 9 give "5,7,9", and no rows give "-1". The recordset is handed back through
		/// CloseRS.
		/// </summary>
		public string ExecuteInClause()
		{
			Wasabi.Runtime.Error err1 = new Wasabi.Runtime.Error();	
			string RetVal = null;
			string sError = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			ArrayList alArray = null;
			string sInClause = null;

			CreateAdoCmd();
			err1.Resume = true;
			System.Exception z1;
			try {
				rs = adocmd.Execute(null, null, 1);
			} catch(System.Exception ex1) {
				z1 = ex1;
				err1.LoadFromException(z1);
			}

			try {
				if (err1.Number != 0) {
					try {
						sError = err1.Description + Wasabi.Runtime.Strings.vbCrLf + "SQL: " + sSQL + Wasabi.Runtime.Strings.vbCrLf + "Params: " + sParamTypes + Wasabi.Runtime.Strings.vbCrLf + sDebugParams;
					} catch(System.Exception ex2) {
						z1 = ex2;
						err1.LoadFromException(z1);
					}
				}
			} catch(System.Exception ex3) {
				z1 = ex3;
				err1.Resume = true;
				if (err1.Resume) {
					err1.LoadFromException(z1);
				} else {
					throw;
				}
			}

			try {
				sDebugParams = "";
			} catch(System.Exception ex4) {
				z1 = ex4;
				err1.LoadFromException(z1);
			}

			err1.Resume = false;
			err1.Clear();

			if (Wasabi.Runtime.Strings.Len(sError) > 0) {
				err1.Raise(200, "CCmd", sError);
			}
			// Errors are raised before this point, so the loop below runs only after a successful
			// execute.
			if (rs.EOF) {
				sInClause = "-1";
			} else {
				alArray = new ArrayList();
				while(!rs.EOF) {
					alArray.Add(rs[0].Value);
					rs.MoveNext();
				}
				sInClause = Wasabi.Runtime.Strings.Join(alArray, ",");
			}
			__Global.__Current.CloseRS(ref rs);
			RetVal = sInClause;

			return RetVal;
		}

		/// <summary>
		/// Fills a new DataSet through GetCommand, which builds the command if needed. It does not
		/// clear the cache.
		/// </summary>
		public System.Data.DataSet ExecuteDataset()
		{
			Wasabi.Runtime.Error err1 = new Wasabi.Runtime.Error();	
			System.Data.DataSet RetVal = null;
			string sError = null;
			System.Data.DataSet ds = null;
			ds = new System.Data.DataSet();

			err1.Resume = true;
			System.Exception z1;
			try {
				GetCommand().Fill(ds);
			} catch(System.Exception ex1) {
				z1 = ex1;
				err1.LoadFromException(z1);
			}

			try {
				if (err1.Number != 0) {
					try {
						sError = err1.Description + Wasabi.Runtime.Strings.vbCrLf + "SQL: " + sSQL + Wasabi.Runtime.Strings.vbCrLf + "Params: " + sParamTypes + Wasabi.Runtime.Strings.vbCrLf + sDebugParams;
					} catch(System.Exception ex2) {
						z1 = ex2;
						err1.LoadFromException(z1);
					}
				}
			} catch(System.Exception ex3) {
				z1 = ex3;
				err1.Resume = true;
				if (err1.Resume) {
					err1.LoadFromException(z1);
				} else {
					throw;
				}
			}

			try {
				sDebugParams = "";
			} catch(System.Exception ex4) {
				z1 = ex4;
				err1.LoadFromException(z1);
			}

			err1.Resume = false;
			err1.Clear();

			if (Wasabi.Runtime.Strings.Len(sError) > 0) {
				err1.Raise(200, "CCmd", sError);
			}
			RetVal = ds;

			return RetVal;
		}

		/// <summary>
		/// Passes the SQL text, false and the level to the global ClearBySQL.
		/// </summary>
		private void ClearCacheDependencies(CacheClear nCacheClearLevel)
		{
			__Global.__Current.ClearBySQL(sSQL, false, nCacheClearLevel);
		}

		// set command timeout manually override
		public void SetCommandTimeout(int i)
		{
			// Builds the command first, so the timeout is set on the command that later executes.
			CreateAdoCmd();
			adocmd.CommandTimeout = i;
		}

		/// <summary>
		/// sSQL is set before CreateAdoCmd, so a first build already uses the new text. Parameters
		/// built from sParamTypes stay as they are, so the new SQL must fit them.
		/// </summary>
		public void OverrideSQL(string s)
		{
			sSQL = s;
			CreateAdoCmd();
			adocmd.CommandText = s;
		}
	}
}
