using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The table list of the schema (LoadTables fills it through AddTable) and the upgrade that
	/// brings a database to it.
	/// </summary>
	internal partial class CSchema
	{
		private ArrayList listTables = new ArrayList();
		private bool fTablesLoaded;
		internal CDispatcher dispatch = new CDispatcher();

		internal CTable AddTable(string sName, string sFunctionHook, string sDesc)
		{
			CTable tbl = new CTable(sName, sFunctionHook, sDesc);
			listTables.Add(tbl);
			return tbl;
		}

		/// <summary>
		/// The table named sName, any case; null when the schema has none.
		/// </summary>
		internal CTable LookupTable(string sName)
		{
			foreach (CTable tbl in listTables)
			{
				if (string.Equals(tbl.sName, Strings.Trim(sName ?? ""), StringComparison.OrdinalIgnoreCase))
				{
					return tbl;
				}
			}
			return null;
		}

		internal CTable[] Tables
		{
			get { return (CTable[])listTables.ToArray(typeof(CTable)); }
		}

		/// <summary>
		/// The names of all schema tables (from the shared, lazily loaded g_schema).
		/// </summary>
		private static string[] rgTables
		{
			get
			{
				ArrayList list = new ArrayList();
				if (g.g_schema == null)
				{
					g.g_schema = new CSchema();
					g.g_schema.LoadTables();
				}
				foreach (CTable tbl in g.g_schema.listTables)
				{
					list.Add(tbl.sName);
				}
				return (string[])list.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Brings the database from oldVersion to DB_VERSION: the pre-updates, then every table,
		/// column and index the schema declares and the database lacks, then the fill routines
		/// those additions queued, the final updates, and the new version number. Each change is
		/// logged (g_dul) so a failed run can be rolled back. A database already at DB_VERSION is
		/// left alone unless fForce asks for the check anyway. Returns true when it got through.
		/// </summary>
		internal bool UpdateDB(int oldVersion, bool fForce)
		{
			CCmd cmd;
			if (oldVersion >= __Global.DB_VERSION && !fForce)
			{
				return true;
			}
			CreateUpdateLogTable();
			g.g_dul.bLogDBUpdates = true;
			try
			{
				LoadTables();
				PreUpdates(oldVersion);
				foreach (CTable tbl in listTables)
				{
					tbl.Create(dispatch);
				}
				dispatch.RunHookFunctions();
				if (g.g_fMySQL)
				{
					CreateProgramNameFunction();
				}
				FinalUpdates(oldVersion);
				if (oldVersion != __Global.DB_VERSION)
				{
					cmd = g.GetCmd("UPDATE Version SET ixVersion = ?", "I");
					cmd.SetParam(1, __Global.DB_VERSION);
					cmd.ExecuteNonQuery();
					g.g_dul.LogBumpVersion(Conversion.CStr(oldVersion));
				}
			}
			finally
			{
				g.g_dul.bLogDBUpdates = false;
			}
			return true;
		}

		/// <summary>
		/// The licensing code names the site's machine by SQL Server's PROGRAM_NAME(), one value for
		/// every connection of the site; on MySQL/MariaDB the schema gives that function, answering
		/// the database's name.
		/// </summary>
		private void CreateProgramNameFunction()
		{
			g.g_SQLRunner.RunSQL("CREATE FUNCTION IF NOT EXISTS PROGRAM_NAME() RETURNS VARCHAR(64) DETERMINISTIC RETURN DATABASE()");
		}

		/// <summary>
		/// The log of an upgrade's changes (DBUpdate, written by CDBUpdateLogger) is no schema
		/// table: it is made, unlogged, before the first change is logged.
		/// </summary>
		private void CreateUpdateLogTable()
		{
			CTable tbl = new CTable("DBUpdate", "", "Changes of the schema upgrades, to undo a failed one.");
			tbl.AddPrimaryKey("ixDBUpdate");
			tbl.AddVarchar("sUpgradeKey", 30, true, "''", "", "The upgrade run the change belongs to.");
			tbl.AddInt("nChangeType", true, "0", "", "The kind of change (__Global.rgsTypeNames).");
			tbl.AddText("sChangeText", false, "", "", "What changed: a name, or \"table,name\".");
			tbl.AddInt("fReversed", true, "0", "", "1 once the change has been undone.");
			tbl.Create(dispatch);
		}
	}

	internal partial class __Global
	{
		internal WasabiDictionary<bool> g_dictTableNames;
		internal CSchema g_schema;

		// Names of the DBUpdate change types (CDBUpdateLogger), by nChangeType.
		internal readonly string[] rgsTypeNames = new string[] { "", "Create table", "Create column", "Create index", "Create full-text index", "Enable full-text", "Create full-text catalog", "Pre-updates", "Final updates", "Hook function", "Version", "Create job", "Create job step", "Create job schedule", "Create job server", "Begin final update", "End final update" };

		private const string sUniqueIDChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		/// <summary>
		/// A random string of cch letters and digits.
		/// </summary>
		internal string GetUniqueID(int cch)
		{
			byte[] rgb = new byte[cch];
			StringBuilder sb = new StringBuilder(cch);
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(rgb);
			}
			foreach (byte b in rgb)
			{
				sb.Append(sUniqueIDChars[b % sUniqueIDChars.Length]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The length of Person.sEmail: 200 on MySQL (cut down in upgrade 734), else 255.
		/// </summary>
		internal int GetEmailFieldLenMax()
		{
			return g_fMySQL ? 200 : 255;
		}

		/// <summary>
		/// MySQL answers SHOW INDEX names as bytes on some connectors; this gives the text either way.
		/// </summary>
		internal string MySQLConvertByteArrayToString(object v)
		{
			if (v is byte[])
			{
				return Encoding.UTF8.GetString((byte[])v);
			}
			return (v == null || v is DBNull) ? "" : Conversion.CStr(v);
		}

		/// <summary>
		/// Drops what keeps a column from being dropped or redefined: on SQL Server its DEFAULT
		/// constraints. MySQL and Access tie no named constraint to a column.
		/// </summary>
		internal void DropColumnConstraints(string sTable, string sColumn)
		{
			CCmd cmd;
			RecordSet rs = null;
			ArrayList listNames = new ArrayList();
			if (!g_fMSSQL)
			{
				return;
			}
			cmd = GetCmd("SELECT dc.name FROM sys.default_constraints dc INNER JOIN sys.columns c ON c.object_id = dc.parent_object_id AND c.column_id = dc.parent_column_id WHERE dc.parent_object_id = OBJECT_ID(?) AND c.name = ?", "SS");
			cmd.SetParam(1, sTable);
			cmd.SetParam(2, sColumn);
			try
			{
				rs = cmd.Execute();
				while (!rs.EOF)
				{
					listNames.Add(NullToBlank(rs["name"]));
					rs.MoveNext();
				}
			}
			finally
			{
				CloseRS(ref rs);
			}
			foreach (string sName in listNames)
			{
				g_SQLRunner.RunSQL("ALTER TABLE " + sTable + " DROP CONSTRAINT [" + sName.Replace("]", "]]") + "]");
			}
		}
	}
}
