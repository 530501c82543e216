/*
 * Describes one table index and creates, checks, drops, renames or lists indexes on whichever
 * database the global context flags select: SQL Server, SQLite, MySQL, or an ADOX catalog
 * otherwise. The public fields hold the index name, column list, type and included columns.
 * Create, DropIfExists and RenameIfExists each call CheckExists first, so they act only when the
 * index is absent or present as needed. Create and DropIfExists raise the shared connection's
 * command timeout while they work and restore the saved value in a finally block. On SQLite the
 * stored index name is sName followed by the table name, and the create, check and drop paths all
 * build it the same way.
 */
namespace ObdaLor.DrataRa
{
	using System;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;
	using Wasabi.Runtime.ADOXWrapper;
	using Wasabi.Runtime.Functional;
	using ObdaLor.Utilities;
	
	[Serializable()]
	internal class CIndex
	{
	    /// <summary>
	    /// Index name; on SQLite the table name is appended to it when creating, finding and
	    /// dropping.
	    /// </summary>
	    public string sName;
	    /// <summary>
	    /// Column list placed as raw SQL text inside the parentheses of CREATE INDEX.
	    /// </summary>
	    public string sArg;
	    /// <summary>
	    /// Compared against "fulltext": Create skips such indexes, and on SQL Server CheckExists
	    /// looks them up in the full-text tables instead.
	    /// </summary>
	    public string sType;
	    public string sKeyColIndex;
	    /// <summary>
	    /// Columns for the SQL Server INCLUDE clause; elsewhere a non-empty value is joined to the
	    /// key columns, so sArg "a" with sInclude "b" yields "(a, b)".
	    /// </summary>
	    public string sInclude;
	    public string sDesc;	
		
		/// <summary>
		/// Text fields start as "" rather than null, so concatenation and IsNullOrEmpty see empty
		/// text until a caller sets them.
		/// </summary>
		internal CIndex()
		{
			sName = "";
			sType = "";
			sDesc = "";
			sInclude = "";
			sArg = "";
			sKeyColIndex = "";
		}
	
		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal, so O'Neil
		/// becomes O''Neil; null becomes "".
		/// </summary>
		private static string SqlLiteral( string s )
		{
			return ( s == null ) ? "" : s.Replace( "'", "''" );
		}
	
		internal void Create( string sTableName )
		{
			Error err = new Error();
			int cTimeout = 0;
			bool fTimeoutSet = false;
			Function<string> fnIndexDef = null;
			string sErrorAggregate = null;
	
			try{
				// test to see if index exists and skip if it is.
				if (CheckExists(sTableName)) {
					return;
				}
	
				// The old timeout is saved before it is raised to 1200. fTimeoutSet stops the
				// finally block from writing 0 back when the early return above runs first.
				cTimeout = __Global.__Current.dbGlobal.CommandTimeout;
				__Global.__Current.dbGlobal.CommandTimeout = 1200;
				fTimeoutSet = true;
	
				// Fulltext indices are not created here.
				if (sType == "fulltext") {
					return;
				}
				
				bool fInclude = ! String.IsNullOrEmpty(sInclude);
	
				// The delegate gives the full column list for SQLite, for other databases, and for
				// the SQL Server path without INCLUDE, where fInclude is false and it returns sArg
				// alone.
				fnIndexDef = delegate{ return (fInclude) ? sArg + ", " + sInclude : sArg; };
	
				// On SQL Server, errors from CREATE INDEX are captured into err instead of
				// propagating, then turned into one message below.
				if (__Global.__Current.g_fMSSQL) {
					sErrorAggregate = "";
					err.Resume = true;
					try
					{
						if (fInclude) {
							err.Resume = true;
							try
							{
								// INCLUDE adds the extra columns without making them key columns,
								// and the index is placed on the PRIMARY filegroup.
								__Global.__Current.g_SQLRunner.RunSQL("CREATE INDEX [" + sName + "] ON [" + sTableName + "] (" + sArg + ") INCLUDE (" + sInclude + " ) ON [PRIMARY]");
							}
							catch( System.Exception ex )
							{
								err.LoadFromException( ex );
							}
						} else {
							err.Resume = true;
							try
							{
								__Global.__Current.g_SQLRunner.RunSQL("CREATE INDEX [" + sName + "] ON [" + sTableName + "] (" + fnIndexDef() + ") ON [PRIMARY]");
							}
							catch( System.Exception ex )
							{
								err.LoadFromException( ex );
							}
						}
					}
					catch( System.Exception ex )
					{
						err.Resume = true;
						if( err.Resume )
						{
							err.LoadFromException( ex );
						}
						else
						{
							throw;
						}
					}
					try
					{
						// A nonzero err.Number means the CREATE failed. A message containing
						// "Timeout expired" gets the global build-timeout text appended after a
						// line break; any other message is used as it is.
						if (err.Number != 0) {
							err.Resume = true;
							try
							{
								if (Strings.InStr(err.Description, "Timeout expired") != 0) {
									err.Resume = true;
									try
									{
										sErrorAggregate = err.Description + Strings.vbCrLf + " -- " + __Global.__Current.FB_INDEX_BUILD_TIMEOUT + Strings.vbCrLf;
									}
									catch( System.Exception ex )
									{
										err.LoadFromException( ex );
									}
								} else {
									err.Resume = true;
									try
									{
										sErrorAggregate = err.Description;
									}
									catch( System.Exception ex )
									{
										err.LoadFromException( ex );
									}
								}
							}
							catch( System.Exception ex )
							{
								err.Resume = true;
								if( err.Resume )
								{
									err.LoadFromException( ex );
								}
								else
								{
									throw;
								}
							}
						}
					}
					catch( System.Exception ex )
					{
						err.Resume = true;
						if( err.Resume )
						{
							err.LoadFromException( ex );
						}
						else
						{
							throw;
						}
					}
					// err is cleared first so that the raise below, with number 200 and source
					// "CCmd", is the only error that leaves. An empty aggregate means the create
					// succeeded and nothing is raised.
					err.Resume = false;
					err.Clear();
	
					if( Strings.Len( sErrorAggregate ) > 0 ) {
						// Raise a non-SQL error
						err.Raise(200, "CCmd", sErrorAggregate, null, null);
					}
				} else if (__Global.__Current.g_fSqlite ) {
					// SQLite index names share one namespace per database, so the stored name is
					// sName plus sTableName, the same name CheckExists and DropIfExists look for.
					__Global.__Current.g_SQLRunner.RunSQL("CREATE INDEX " + sName + sTableName + " ON " + sTableName + " (" + fnIndexDef() + ")");
				} else {
					__Global.__Current.g_SQLRunner.RunSQL("CREATE INDEX " + sName + " ON " + sTableName + " (" + fnIndexDef() + ")");
				}
				// Reached only when no statement threw and, on SQL Server, no aggregated error was
				// raised.
				__Global.__Current.g_dul.LogCreateIndex(sTableName, sName);
			}
			finally{
				if (fTimeoutSet) {
					__Global.__Current.dbGlobal.CommandTimeout = cTimeout;
				}
			}
		}
		
		/// <summary>
		/// Runs cmdUpdate only when cmdCheck returns no rows.
		/// </summary>
		private bool UpdateIfCheckFails(CCmd cmdCheck, CCmd cmdUpdate)
		{
			return UpdateIfCheck(cmdCheck, cmdUpdate, false);
		}
	
		/// <summary>
		/// Runs cmdUpdate only when cmdCheck returns at least one row.
		/// </summary>
		private bool UpdateIfCheckSucceeds(CCmd cmdCheck, CCmd cmdUpdate)
		{
			return UpdateIfCheck(cmdCheck, cmdUpdate, true);
		}
			
		/// <summary>
		/// Reduces cmdCheck to whether it returned a row, runs cmdUpdate when that matches
		/// bCondition, and returns the match. Errors during the check are swallowed and leave
		/// fCheckReturn false, so a failing check counts as no rows.
		/// </summary>
		private bool UpdateIfCheck(CCmd cmdCheck, CCmd cmdUpdate, bool bCondition)
		{
			Error err = new Error();
			RecordSet rs = null;
			bool fCheckReturn = false;
			bool fReturn = false;
	
			// Any error to reading the tables indicates that the index doesn't exist
			err.Resume = true;
			try
			{
				rs = cmdCheck.Execute(null);
			}
			catch( System.Exception ex )
			{
				err.LoadFromException( ex );
			}
			try
			{
				fCheckReturn = false;
			}
			catch( System.Exception ex )
			{
				err.LoadFromException( ex );
			}
			try
			{
				// If Execute threw, rs is null and this line fails too; the failure is captured
				// and fCheckReturn stays false.
				fCheckReturn = !rs.EOF;
			}
			catch( System.Exception ex )
			{
				err.LoadFromException( ex );
			}
			try
			{
				__Global.__Current.CloseRS( ref rs );
			}
			catch( System.Exception ex )
			{
				err.LoadFromException( ex );
			}
			err.Resume = false;
			err.Clear();
	
			err.Number = 0;
	
			// cmdUpdate runs outside the capturing region, so its exceptions reach the caller.
			if (fCheckReturn == bCondition) {
				cmdUpdate.ExecuteNonQuery(null);
			}
			
			fReturn = (fCheckReturn == bCondition);
			return fReturn;
		}
	
		/// <summary>
		/// Each database has its own lookup: sqlite_master by the combined name, the MySQL SHOW
		/// INDEX rows, SQL Server sysindexes joined to sysobjects, or the ADOX index collection.
		/// For full-text indexes on SQL Server, the result is whether the table is listed in the
		/// DrataRaCatalog catalog, and false when full-text is not installed.
		/// </summary>
		public bool CheckExists(string sTableName)
		{
			Error err = new Error();
			RecordSet rs = null;
			bool rsClose = false;
			Catalog cat = null;
			bool catClose = false;
			Wasabi.Runtime.ADOXWrapper.Table tbl = null;
			Wasabi.Runtime.ADOXWrapper.Indexes idxs = null;
	
			bool exists = false;
			try{
				exists = false; //set to false here.
				rs = null;
				// rsClose is set before any query, so the finally block passes rs to CloseRS on
				// every branch, including paths where rs stays null.
				rsClose = true;
				if (__Global.__Current.g_fSqlite) {
					rs = __Global.__Current.dbGlobal.Execute("SELECT name FROM sqlite_master WHERE name='" + SqlLiteral(sName + sTableName) + "' AND tbl_name='" + SqlLiteral(sTableName) + "'");
					if( !rs.EOF )
					{
						exists = true;
					}
				} else if (__Global.__Current.g_fMySQL)
				{
					rs = __Global.__Current.dbGlobal.Execute("SHOW INDEX FROM " + sTableName);
					while (!rs.EOF) {
						// SHOW INDEX gives one row per indexed column, so the loop stops at the
						// first row whose Key_name matches.
						if (__Global.__Current.MySQLConvertByteArrayToString(rs["Key_name"].Value) == sName) {
							exists = true;
							break;
						}
						rs.MoveNext();
					}
				} else if (__Global.__Current.g_fMSSQL  &&  sType == "fulltext") {
					if(FulltextIsInstalled()) {
						err.Resume = true;
						try
						{
							// Errors from this procedure are swallowed; rs then stays null and
							// exists stays false.
							rs = __Global.__Current.dbGlobal.Execute("sp_help_fulltext_tables \'DrataRaCatalog\', \'" + SqlLiteral(sTableName) + "\'");
						}
						catch( System.Exception ex )
						{
							err.LoadFromException( ex );
						}
						err.Resume = false;
						err.Clear();
	
						if (rs != null) {
							exists = !rs.EOF;
						}
					}
				} else if (__Global.__Current.g_fMSSQL) {
					rs = __Global.__Current.dbGlobal.Execute("SELECT sysobj.id FROM sysindexes AS sysix, sysobjects AS sysobj WHERE sysix.id = sysobj.id AND sysobj.id = OBJECT_ID('" + SqlLiteral(sTableName) + "') AND sysix.name = '" + SqlLiteral(sName) + "'");
					exists = !rs.EOF;
				} else {
					// catClose is set only after the catalog is obtained and connected, so the
					// finally block closes it only in that case.
					cat = __Global.__Current.GetADOXCatalog();
					cat.ActiveConnection = __Global.__Current.dbGlobal;
					catClose = true;
					tbl = cat.Tables(sTableName);
					idxs = tbl.Indexes;
	
					for( int idr = 0; idr < idxs.Count; idr++ )
					{
						if( idxs[ idr ].Name == sName )
						{
							exists = true;
							break;
						}
					}
	
					tbl = null;
				}
			}
			finally{
				if (rsClose) {
					__Global.__Current.CloseRS(ref rs);
				}
				if (catClose) {
					cat.Close();
				}
			}
			return exists;
		}
	
		/// <summary>
		/// On SQL Server asks the server through fulltextserviceproperty; on MySQL reports true; on
		/// other databases returns false.
		/// </summary>
		public bool FulltextIsInstalled()
		{
			Error err = new Error();
			CCmd cmd = null;
			bool fInstalled = false;
			fInstalled = false;
	
			if (__Global.__Current.g_fMSSQL) {
				err.Resume = true;
				try
				{
					cmd = __Global.__Current.GetCmd("SELECT fulltextserviceproperty('IsFulltextInstalled')", "");
				}
				catch( System.Exception ex )
				{
					err.LoadFromException( ex );
				}
				try
				{
					// If GetCmd failed, cmd is null and this call fails as well; both failures are
					// captured and fInstalled stays false.
					fInstalled = ( bool )cmd.ExecuteScalarDef(false);
				}
				catch( System.Exception ex )
				{
					err.LoadFromException( ex );
				}
			} else if (__Global.__Current.g_fMySQL) {
				try
				{
					fInstalled = true;
				}
				catch( System.Exception ex )
				{
					err.LoadFromException( ex );
				}
			}
			return fInstalled;
		}
	
		/// <summary>
		/// Returns true only when CheckExists found the index and the DROP statement did not throw.
		/// A DROP error propagates after the finally block restores the timeout.
		/// </summary>
		public bool DropIfExists(string sTableName)
		{
			Error err = new Error();
			int cTimeout = 0;
			bool fTimeoutSet = false;
			bool fDrop = false;
			try{
				cTimeout = __Global.__Current.dbGlobal.CommandTimeout;
				__Global.__Current.dbGlobal.CommandTimeout = 1200;
				fTimeoutSet = true;
	
				fDrop = false;
				if (CheckExists(sTableName)) {
					if (__Global.__Current.g_fMSSQL) {
						// SQL Server takes the table.index form of DROP INDEX, SQLite takes the
						// stored index name alone, while the other databases take "index ON table".
						__Global.__Current.g_SQLRunner.RunSQL("DROP INDEX " + sTableName + "." + sName);
					} else if (__Global.__Current.g_fSqlite) {
						__Global.__Current.g_SQLRunner.RunSQL("DROP INDEX " + sName + sTableName);
					} else {
						__Global.__Current.g_SQLRunner.RunSQL("DROP INDEX " + sName + " ON " + sTableName);
					}
					fDrop = true;
				}
			}
			finally{
				if (fTimeoutSet) {
					__Global.__Current.dbGlobal.CommandTimeout = cTimeout;
				}
			}
			return fDrop;
		}
	
		/// <summary>
		/// Issues sp_rename with the bare index name and new name. Returns true when CheckExists
		/// found the index; errors from the rename propagate.
		/// </summary>
		public bool RenameIfExists(string sTableName, string sNewName)
		{
			bool fRename = false;
			fRename = false;
			if (CheckExists(sTableName)) {
				__Global.__Current.g_SQLRunner.RunSQL("sp_rename \'" + SqlLiteral(sName) + "\', \'" + SqlLiteral(sNewName) + "\'");
				fRename = true;
			}
			return fRename;
		}
	
		/// <summary>
		/// On SQL Server the table is dropped from full-text indexing only when
		/// sp_help_fulltext_tables lists it, and the result says whether the drop ran. On MySQL,
		/// DROP INDEX errors are swallowed and the method returns false either way; other databases
		/// do nothing.
		/// </summary>
		public bool DropFulltextIfExists(string sTableName)
		{
			Error err = new Error();
			CCmd cmdRead = null;
			CCmd cmdDrop = null;
			bool fDrop = false;
	
			if (__Global.__Current.g_fMSSQL) {
				fDrop = false;
				// Both commands take the table name as their first bound parameter.
				cmdRead = __Global.__Current.GetCmd("EXEC sp_help_fulltext_tables \'DrataRaCatalog\', ? ", "S");
				cmdRead.SetParam(1, sTableName);
				cmdDrop = __Global.__Current.GetCmd("EXEC sp_fulltext_table ?, \'drop\'", "S");
				cmdDrop.SetParam(1, sTableName);
				fDrop = UpdateIfCheckSucceeds(cmdRead, cmdDrop);
			} else if (__Global.__Current.g_fMySQL) {
				err.Resume = true;
				try
				{
					__Global.__Current.g_SQLRunner.RunSQL("DROP INDEX " + sName + " ON " + sTableName);
				}
				catch( System.Exception ex )
				{
					err.LoadFromException( ex );
				}
				err.Resume = false;
				err.Clear();
			}
			return fDrop;
		}
	
		/// <summary>
		/// Writes a line break and a line showing the type, name and column list to the current
		/// response.
		/// </summary>
		public void RenderHTML()
		{
			__Global.__Current.Response.Write("\r\n\t\t<br>\r\n\t\tIndex: \" ");
			__Global.__Current.Response.Write(sType);
			__Global.__Current.Response.Write(" ");
			__Global.__Current.Response.Write(sName);
			__Global.__Current.Response.Write(" ( ");
			__Global.__Current.Response.Write(sArg);
			__Global.__Current.Response.Write(" )\r\n\t");
		}
		
		/// <summary>
		/// Builds a temporary CIndex with only the name set; sType stays "", so CheckExists takes
		/// the regular index branch rather than the full-text one.
		/// </summary>
		internal static bool DropIndexIfExists( string sTable, string sIndex )
		{
			CIndex index = null;
			bool fReturn = false;
			
			index = new CIndex();
			index.sName = sIndex;
		
			fReturn = index.DropIfExists( sTable );
			return fReturn;
		}	
		
		/// <summary>
		/// Maps each index name of the table to whether it is a primary key. On MySQL an index
		/// counts as primary when it is named PRIMARY or its lower-cased name ends in "primarykey".
		/// Repeated rows for multi-column indexes overwrite the same key.
		/// </summary>
		internal static WasabiDictionary< bool > AllIndexes( string sTableName )
		{
			Error err = new Error();
			WasabiDictionary< bool > sbIndexes = null;
			RecordSet rsIndexses = null;
			bool fClose = false;
			string sName = null;
			string sIndexNameAggregate = null;
			Catalog catADOX = null;
			bool fADOXClose = false;
			Wasabi.Runtime.ADOXWrapper.Table tbl = null;
			Wasabi.Runtime.ADOXWrapper.Indexes idxs = null;
			WasabiDictionary< bool > ToReturn = null;
	
			try{
				sbIndexes = new WasabiDictionary< bool >();
				rsIndexses = null;
				fClose = true;
				
				if (__Global.__Current.g_fMySQL) {
					rsIndexses = __Global.__Current.dbGlobal.Execute("SHOW INDEX FROM " + sTableName);
					while (!rsIndexses.EOF) {
						sName = __Global.__Current.MySQLConvertByteArrayToString(rsIndexses["Key_name"].Value);
						if (sName == "PRIMARY" || __Global.__Current.EndsWith(Strings.LCase(sName), "primarykey")) {
							sbIndexes[sName] = true;
						}
						else {
							sbIndexes[sName] = false;
						}
						rsIndexses.MoveNext();
					}
				}
				else if (__Global.__Current.g_fMSSQL) {
					// Names starting with _WA_Sys_, _dta_ or hind are left out, as are indid 0 and
					// 255 entries. is_primary_key is 1 when a key constraint with the index's name
					// exists on the table, and null otherwise.
					rsIndexses = __Global.__Current.dbGlobal.Execute(
						"	SELECT sysix.name AS name, (SELECT TOP 1 1 FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE CONSTRAINT_NAME = sysix.name AND TABLE_NAME = '"
						+ SqlLiteral(sTableName) + "') AS is_primary_key" +
						" FROM sysindexes AS sysix, sysobjects AS sysobj " +
						" WHERE sysix.id = sysobj.Id AND sysobj.Id = OBJECT_ID('" + SqlLiteral(sTableName) + "') AND sysix.name NOT LIKE '_WA_Sys_%' AND sysix.name NOT LIKE '_dta_%' AND sysix.name NOT LIKE 'hind%'" +
						" AND sysix.indid > 0 AND sysix.indid < 255 "
					);
					while (!rsIndexses.EOF) {
						sIndexNameAggregate = __Global.__Current.NullToBlank(rsIndexses["name"]);
						if( Strings.Len( sIndexNameAggregate ) > 0 ) {
							// A null is_primary_key counts as false, but a name ending in
							// "primarykey" still marks the index as primary.
							sbIndexes[sIndexNameAggregate] = __Global.__Current.NullToBool(rsIndexses["is_primary_key"]) ||
								__Global.__Current.EndsWith( Strings.LCase( Conversion.CStr( rsIndexses[ "name" ].Value ) ), "primarykey" );
						}
						rsIndexses.MoveNext();
					}
				}
				else {
					catADOX = __Global.__Current.GetADOXCatalog();
					catADOX.ActiveConnection = __Global.__Current.dbGlobal;
					fADOXClose = true;
					tbl = catADOX.Tables(sTableName);
					idxs = tbl.Indexes;
	
					for( int idr = 0; idr < idxs.Count; idr++ )
					{
						// ADOX supplies the primary-key flag of each index directly.
						sbIndexes[idxs[idr].Name] = idxs[idr].PrimaryKey;
					}
	
					tbl = null;
				}

				ToReturn = sbIndexes;
			}
			finally{
				if (fClose) {
					__Global.__Current.CloseRS(ref rsIndexses);
				}
				if (fADOXClose) {
					catADOX.Close();
				}
			}

			return ToReturn;
		}
	}
}
