using System;
using System.Text.RegularExpressions;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// SQL helpers: commands, the id of a row just inserted, and the SQL spellings that differ
	/// between database servers (MySQL/MariaDB, SQL Server, others).
	/// </summary>
	internal partial class __Global
	{
		internal CSQLRunner g_SQLRunner;
		public bool g_fSqlite;

		// Date parts for GetSqlDATEADD.
		internal readonly string SQL_SECOND = "SECOND";
		internal readonly string SQL_MINUTE = "MINUTE";
		internal readonly string SQL_HOUR = "HOUR";
		internal readonly string SQL_DAY = "DAY";

		private static readonly Regex reIdentifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.Compiled);

		/// <summary>
		/// A command for sSQL, whose "?" marks take parameters of the types in sParamTypes, one
		/// letter each (I, S, A, D, F, B, T; see CCmd).
		/// </summary>
		internal CCmd GetCmd(string sSQL, string sParamTypes = "")
		{
			CCmd cmd = new CCmd();
			cmd.sSQL = sSQL;
			cmd.sParamTypes = sParamTypes ?? "";
			return cmd;
		}

		/// <summary>
		/// The id of the row just inserted: the key column of the recordset it was added through
		/// when that holds it, else the connection's last identity value.
		/// </summary>
		internal int GetJustInsertedIx(RecordSet rs, string sColumn)
		{
			object v;
			if (rs != null && !string.IsNullOrEmpty(sColumn))
			{
				v = rs[sColumn].Value;
				if (v != null && !(v is DBNull) && Conversion.CLng(v) > 0)
				{
					return Conversion.CLng(v);
				}
			}
			return GetCmd(g_fMySQL ? "SELECT LAST_INSERT_ID()" : (g_fSqlite ? "SELECT last_insert_rowid()" : "SELECT @@IDENTITY")).ExecuteScalarInt32();
		}

		/// <summary>
		/// SQL for "if sCondition then sTrue else sFalse".
		/// </summary>
		internal string GetSqlIIF(string sCondition, string sTrue, string sFalse)
		{
			if (g_fMySQL)
			{
				return "IF(" + sCondition + ", " + sTrue + ", " + sFalse + ")";
			}
			return "IIF(" + sCondition + ", " + sTrue + ", " + sFalse + ")";
		}

		/// <summary>
		/// SQL for the date sDate plus n units of sPart (an SQL_* part); n may be a number or an
		/// SQL expression.
		/// </summary>
		internal string GetSqlDATEADD(string sPart, object n, string sDate)
		{
			string sN = Conversion.CStr(n);
			if (g_fMySQL)
			{
				return "DATE_ADD(" + sDate + ", INTERVAL (" + sN + ") " + sPart + ")";
			}
			if (g_fMSSQL)
			{
				return "DATEADD(" + sPart + ", " + sN + ", " + sDate + ")";
			}
			return "DATEADD('" + SqlDatePartAbbrev(sPart) + "', " + sN + ", " + sDate + ")";
		}

		/// <summary>The current UTC date and time in SQL (fDateOnly: midnight today).</summary>
		private string SqlUtcNow(bool fDateOnly)
		{
			if (g_fMySQL)
			{
				return fDateOnly ? "UTC_DATE()" : "UTC_TIMESTAMP()";
			}
			if (g_fMSSQL)
			{
				return fDateOnly ? "CAST(CAST(GETUTCDATE() AS date) AS datetime)" : "GETUTCDATE()";
			}
			return fDateOnly ? "Date()" : "Now()";
		}

		/// <summary>
		/// SQL that holds when the UTC date in sColumn lies within the last n units (sPart, an
		/// SQL_* part) before now (fWithin), or before them.
		/// </summary>
		private string DiffClause(string sColumn, string sPart, int n, bool fWithin)
		{
			return sColumn + (fWithin ? " >= " : " < ") + GetSqlDATEADD(sPart, -n, SqlUtcNow(false));
		}

		internal string GetHourDiffClause(string sColumn, int nHours, bool fWithin)
		{
			return DiffClause(sColumn, SQL_HOUR, nHours, fWithin);
		}

		internal string GetDateDiffClause(string sColumn, int nDays, bool fWithin)
		{
			return DiffClause(sColumn, SQL_DAY, nDays, fWithin);
		}

		internal string GetSecondDiffClause(string sColumn, int nSeconds, bool fWithin)
		{
			return DiffClause(sColumn, SQL_SECOND, nSeconds, fWithin);
		}

		/// <summary>
		/// SQL that holds when the UTC date in sColumn is at most nDays days old; with
		/// fIgnoreToday the days are whole days, counted back from midnight today.
		/// </summary>
		internal string GetDateAddClause(string sColumn, int nDays, bool fIgnoreToday)
		{
			return sColumn + " >= " + GetSqlDATEADD(SQL_DAY, -nDays, SqlUtcNow(fIgnoreToday));
		}

		/// <summary>
		/// SQL that holds when sColumn contains sText (with fPrefix: starts with it), the text as
		/// a literal with its quotes and LIKE wildcards escaped.
		/// </summary>
		internal string LikeSearchClause(string sColumn, string sText, bool? fPrefix = null)
		{
			string sPattern = (fPrefix ?? false ? "" : "%") + Database.CWhereQuery.EscapeLike(sText) + "%";
			if (g_fMySQL)
			{
				sPattern = sPattern.Replace("\\", "\\\\");
			}
			return sColumn + " LIKE '" + sPattern.Replace("'", "''") + "'";
		}

		private string SqlDatePartAbbrev(string sPart)
		{
			switch (sPart)
			{
				case "SECOND": return "s";
				case "MINUTE": return "n";
				case "HOUR": return "h";
				default: return "d";
			}
		}

		/// <summary>
		/// SQL for the length in characters of column sColumn.
		/// </summary>
		internal string GetSqlStringLengthClause(string sColumn)
		{
			return (g_fMySQL ? "CHAR_LENGTH(" : "LEN(") + sColumn + ")";
		}

		internal bool IsMySQL(Connection db)
		{
			return db.IsMySQL;
		}

		internal bool IsSQLServer(Connection db)
		{
			return db.IsMSSQL;
		}

		internal bool IsSqlite(Connection db)
		{
			return db.IsSqlite;
		}

		/// <summary>
		/// The release year of the SQL Server in use (2005, 2008, ...), or 0 on other servers.
		/// </summary>
		internal int SQLServerVersion()
		{
			string sVersion;
			int nMajor;
			if (!g_fMSSQL)
			{
				return 0;
			}
			sVersion = Conversion.CStr(GetCmd("SELECT CAST(SERVERPROPERTY('ProductVersion') AS VARCHAR(32))").ExecuteScalar());
			nMajor = Conversion.CLng(sVersion.Split('.')[0]);
			switch (nMajor)
			{
				case 8: return 2000;
				case 9: return 2005;
				case 10: return 2008;
				case 11: return 2012;
				case 12: return 2014;
				case 13: return 2016;
				case 14: return 2017;
				default: return nMajor < 8 ? 1998 : 2019;
			}
		}

		internal string LCaseInvariant(string s)
		{
			return (s ?? "").ToLowerInvariant();
		}

		/// <summary>
		/// The pattern of a plain SQL identifier: a letter or underscore, then letters, digits
		/// and underscores.
		/// </summary>
		internal Regex GetCachedReIdentifier()
		{
			return reIdentifier;
		}
	}
}
