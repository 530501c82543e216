using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// One table of the schema: its primary key, columns and indexes, as CSchema.LoadTables (and a
	/// database plugin's DatabaseSchema) declares them. Create brings the database up to the
	/// declaration: it makes the table when missing and adds missing columns and indexes; it never
	/// drops anything.
	/// </summary>
	[Serializable()]
	public class CTable
	{
		internal string sName;
		internal string sFunctionHook;
		internal string sDesc;
		internal CColumn colPrimaryKey;
		private ArrayList listColumns = new ArrayList();
		private ArrayList listIndexes = new ArrayList();

		/// <summary>
		/// sFunctionHook names the CDispatcher routine that fills the table once it has been
		/// created; null or "" for none.
		/// </summary>
		internal CTable(string sName, string sFunctionHook, string sDesc = "")
		{
			this.sName = sName;
			this.sFunctionHook = sFunctionHook ?? "";
			this.sDesc = sDesc ?? "";
		}

		internal CIndex[] Indexes
		{
			get { return (CIndex[])listIndexes.ToArray(typeof(CIndex)); }
		}

		// -------------------------------------------------------------
		// Declaration
		// -------------------------------------------------------------

		/// <summary>
		/// The auto-numbered int key of the table.
		/// </summary>
		internal void AddPrimaryKey(string sColumn)
		{
			colPrimaryKey = new CColumn(sColumn, "int", 0, true, "", "", "");
			colPrimaryKey.fPrimaryKey = true;
			colPrimaryKey.bAutoIncrement = true;
		}

		private void AddColumn(string sColumn, string sType, int nLength, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			listColumns.Add(new CColumn(sColumn, sType, nLength, bNotNull, sDefaultVal, sFunctionHook, sDesc));
		}

		internal void AddInt(string sColumn, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			AddColumn(sColumn, "int", 0, bNotNull, sDefaultVal, sFunctionHook, sDesc);
		}

		internal void AddSmallInt(string sColumn, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			AddColumn(sColumn, "smallint", 0, bNotNull, sDefaultVal, sFunctionHook, sDesc);
		}

		/// <summary>
		/// float(53) is the 8-byte float on both MySQL (DOUBLE) and SQL Server.
		/// </summary>
		internal void AddFloat(string sColumn, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			AddColumn(sColumn, "float", 53, bNotNull, sDefaultVal, sFunctionHook, sDesc);
		}

		internal void AddDate(string sColumn, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			AddColumn(sColumn, "datetime", 0, bNotNull, sDefaultVal, sFunctionHook, sDesc);
		}

		internal void AddVarchar(string sColumn, int nLength, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			AddColumn(sColumn, "varchar", nLength, bNotNull, sDefaultVal, sFunctionHook, sDesc);
		}

		internal void AddText(string sColumn, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			AddColumn(sColumn, "text", -1, bNotNull, sDefaultVal, sFunctionHook, sDesc);
		}

		internal void AddImage(string sColumn, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			AddColumn(sColumn, "image", -1, bNotNull, sDefaultVal, sFunctionHook, sDesc);
		}

		internal void AddBinary(string sColumn, int nLength, bool bNotNull, string sDefaultVal, string sFunctionHook, string sDesc)
		{
			AddColumn(sColumn, "binary", nLength, bNotNull, sDefaultVal, sFunctionHook, sDesc);
		}

		internal void AddIndex(string sIndex, string sArg, string sDesc)
		{
			AddIndexWithInclude(sIndex, sArg, "", sDesc);
		}

		/// <summary>
		/// An index on sArg that also carries the sInclude columns (INCLUDE on SQL Server,
		/// trailing key columns elsewhere).
		/// </summary>
		internal void AddIndexWithInclude(string sIndex, string sArg, string sInclude, string sDesc)
		{
			CIndex idx = new CIndex();
			idx.sName = sIndex;
			idx.sArg = sArg;
			idx.sInclude = sInclude ?? "";
			idx.sDesc = sDesc ?? "";
			listIndexes.Add(idx);
		}

		/// <summary>
		/// A full-text index on sArg, keyed through the unique index sKeyColIndex. Full-text
		/// indexes are declared only: searching goes through DrataRa's own index (CIndex.Create
		/// skips them, and upgrades from before 629 remove old ones).
		/// </summary>
		internal void AddFulltextIndex(string sIndex, string sArg, string sKeyColIndex, string sDesc)
		{
			CIndex idx = new CIndex();
			idx.sName = sIndex;
			idx.sArg = sArg;
			idx.sKeyColIndex = sKeyColIndex ?? "";
			idx.sType = "fulltext";
			idx.sDesc = sDesc ?? "";
			listIndexes.Add(idx);
		}

		/// <summary>
		/// The declared column sColumn (the primary key included), any case; null when the table
		/// has none.
		/// </summary>
		internal CColumn GetColumn(string sColumn)
		{
			if (colPrimaryKey != null && string.Equals(colPrimaryKey.sName, sColumn, StringComparison.OrdinalIgnoreCase))
			{
				return colPrimaryKey;
			}
			foreach (CColumn col in listColumns)
			{
				if (string.Equals(col.sName, sColumn, StringComparison.OrdinalIgnoreCase))
				{
					return col;
				}
			}
			return null;
		}

		// -------------------------------------------------------------
		// Creating
		// -------------------------------------------------------------

		/// <summary>
		/// Whether the table is in the database: a query that reads no row from it succeeds.
		/// </summary>
		internal bool Exists()
		{
			RecordSet rs = null;
			try
			{
				rs = __Global.__Current.dbGlobal.Execute("SELECT 1 FROM " + sName + " WHERE 0 = 1");
			}
			catch (System.Exception)
			{
				return false;
			}
			__Global.__Current.CloseRS(ref rs);
			return true;
		}

		/// <summary>
		/// Makes the table (with its primary key) when it is missing, queueing its fill routine,
		/// then adds each missing column (queueing the column's routine) and each missing index.
		/// </summary>
		internal void Create(CDispatcher dispatch)
		{
			if (!Exists())
			{
				__Global.__Current.g_SQLRunner.RunSQL("CREATE TABLE " + sName + " (" + PrimaryKeyDef() + ")");
				__Global.__Current.g_dul.LogCreateTable(sName);
				dispatch.AddHookFunction(sFunctionHook);
			}
			foreach (CColumn col in listColumns)
			{
				col.Create(dispatch, sName, true);
			}
			CreateIndices();
		}

		/// <summary>
		/// The key column for CREATE TABLE. CColumn.GenerateCreateString gives the SQL Server and
		/// Access forms; its MySQL form is for ALTER TABLE ... ADD, so MySQL has its own here. A
		/// table without a key (ID, Version) is made with its first column.
		/// </summary>
		private string PrimaryKeyDef()
		{
			if (colPrimaryKey == null)
			{
				return ((CColumn)listColumns[0]).GenerateCreateString();
			}
			if (__Global.__Current.g_fMySQL)
			{
				return colPrimaryKey.sName + " int NOT NULL AUTO_INCREMENT, PRIMARY KEY (" + colPrimaryKey.sName + ")";
			}
			return colPrimaryKey.GenerateCreateString();
		}

		internal void CreateIndices()
		{
			foreach (CIndex idx in listIndexes)
			{
				idx.Create(sName);
			}
		}
	}
}
