/*
 * Describes one table column and turns it into SQL for three backends: MSSQL, MySQL, and a
 * fallback branch treated as Access, chosen by the global g_fMSSQL and g_fMySQL flags.
 * RenderColumnDef maps the logical type and length to a backend type, and GenerateCreateString
 * adds key, DEFAULT and NOT NULL clauses to it. Create tests for the column with a zero-row SELECT
 * and runs ALTER TABLE ADD only when that query fails. ChangeDefinition changes an existing
 * column's type in stages: copy the data into a temporary "<name>New" column, drop and re-create
 * the original, then copy it back. All SQL goes through the shared dbGlobal connection and the
 * g_SQLRunner.
 */
using System;
using System.Runtime.InteropServices;

using Wasabi.Runtime.ADO;
using Wasabi.Runtime.ADOXWrapper;


namespace ObdaLor.DrataRa {
  [Serializable()]
	internal class CColumn {
		public string sName; 
		public string sType;
		public int nLength;
		public bool bNotNull;
    public bool bAutoIncrement;
		public string sDefaultVal;
		public string sFunctionHook; //the name of the function that the dispatcher needs to call in order to add the column
    public string sDesc;
    /// <summary>
    /// When true, GenerateCreateString ignores type, length, default and NOT NULL and emits an
    /// auto-numbered integer primary key; the constructor does not set it.
    /// </summary>
    public bool fPrimaryKey;
    /// <summary>
    /// Read only by CreateDefault on the Access path, where a non-null value takes priority over
    /// sDefaultVal; the constructor does not set it.
    /// </summary>
    public object vDefault;
    
		/// <summary>
		/// Each omitted argument becomes "", 0 or false, so the other methods can compare against
		/// "" and 0 without null checks; a length of 0 means no "(n)" suffix is rendered.
		/// </summary>
		internal CColumn([Optional] string sName, [Optional] string sType, [Optional] int? nLength, [Optional] bool? bNotNull, [Optional] string sDefaultVal, [Optional] string sFunctionHook, [Optional] string sDesc) {
			if (null == (object)(sName)) {
				sName = "";
			}
			if (null == (object)(sType)) {
				sType = "";
			}
			if (!(nLength.HasValue)) {
				nLength = 0;
			}
			if (!(bNotNull.HasValue)) {
				bNotNull = false;
			}
			if (null == (object)(sDefaultVal)) {
				sDefaultVal = "";
			}
			if (null == (object)(sFunctionHook)) {
				sFunctionHook = "";
			}
			if (null == (object)(sDesc)) {
				sDesc = "";
			}
			this.sName = sName;
			this.sType = sType;
			this.nLength = nLength.Value;
			this.bNotNull = bNotNull.Value;
			this.sDefaultVal = sDefaultVal;
			this.sFunctionHook = sFunctionHook;
			this.sDesc = sDesc;
		}

		internal string RenderColumnDef() {
			string sRet = null;
			string sType = null;
			int nLength = 0;

			// Lowercasing makes the type match case-insensitive; any type not named in a switch
			// below comes out in lowercase, unchanged otherwise.
			sType = Wasabi.Runtime.Strings.LCase(this.sType);
			nLength = this.nLength;
      
			if (__Global.__Current.g_fMSSQL) {
				string swtch = null;
				swtch = sType;
				switch (swtch) {
					case "int":
						// A length of -1 suppresses the suffix, so "int" with length 4 renders as
						// "int", not "int(4)".
						nLength = -1;
						break;
					case "ubyte":
						//  Means tinyint in MySQL / MSSQL, byte in Access
						sType = "TINYINT";
						break;
					case "varchar":
						//  Means varchar in MySQL, nvarchar in MSSQL, text in Access
						sType = "nvarchar";
						break;
					case "text":
						//  Means longtext in MySQL, ntext in MSSQL, memo in Access
						sType = "ntext";
						break;
				}
				//END SELECT
			} else if (__Global.__Current.g_fMySQL) {
				string swtch = null;
				swtch = sType;
				switch (swtch) {
					case "binary":
						//  Means blob in MySQL, varbinary(max) in MSSQL, OLEObject in Access
						sType = "BLOB";
						nLength = -1;
						break;
					case "image":
						//  Means longblob in MySQL, image in MSSQL, OLEObject in Access
						sType = "LONGBLOB";
						break;
					case "text":
						//  Means longtext in MySQL, ntext in MSSQL, memo in Access
						sType = "longtext";
						break;
					case "ubyte":
						//  Means tinyint in MySQL / MSSQL, byte in Access
						sType = "TINYINT UNSIGNED";
						break;
					case "varchar":
						//  Means varchar in MySQL, nvarchar in MSSQL, text in Access
						switch (nLength) {
							case 512:
								sType = "text";
								nLength = -1;
								break;
						}
						break;
				}
				//END SELECT
			} else {
				//Access
				string swtch = null;
				swtch = sType;
				switch (swtch) {
					case "int":
						nLength = -1;
						break;
					case "binary":
						//  Means blob in MySQL, varbinary(max) in MSSQL, OLEObject in Access
						sType = "OLEOBJECT";
						nLength = -1;
						break;
					case "bit":
						sType = "BYTE";
						break;
					case "ubyte":
						//  Means tinyint in MySQL / MSSQL, byte in Access
						sType = "BYTE";
						break;
					case "text":
						//  Means longtext in MySQL, ntext in MSSQL, memo in Access
						sType = "MEMO";
						nLength = -1;
						break;
					case "varchar":
						//  Means varchar in MySQL, nvarchar in MSSQL, text in Access
						switch (nLength) {
							case 255:
								sType = "text";
								nLength = 255;
								break;
							case 512:
								sType = "text";
								nLength = -1;
								break;
							default:
								sType = "varchar";
								break;
						}
						break;
				}
				//END SELECT
			}
			sRet = sType;
			// The suffix appears only for positive lengths, e.g. MSSQL "varchar" with length 50
			// gives "nvarchar(50)", while 0 or -1 gives the bare type.
			if (nLength > 0) {
				sRet = sType + "(" + nLength + ")";
			}
			return sRet;
		}

		/// <summary>
		/// Returns false for the types that RenderColumnDef turns into MySQL text or blob types,
		/// including varchar of 512 or more. It compares the raw sType, so this check is
		/// case-sensitive, unlike RenderColumnDef.
		/// </summary>
		internal bool MySQLDefault() {
			// text columns cannot have defaults, because MySQL is lame, so special case them here, plus default they can be empty.
			return !("text" == sType || "image" == sType || "binary" == sType || ("varchar" == sType && 512 <= nLength));
		}

		internal string GenerateCreateString() {
			string sRet = null;
			string sQuery = null;

			// If this is the row ID column, we want to take a number as our primary key.
			if (fPrimaryKey) {
				if (__Global.__Current.g_fMSSQL) {
					sQuery = sName + " int IDENTITY CONSTRAINT PK_" + sName + "PrimaryKey PRIMARY KEY NOT NULL";
				} else if (__Global.__Current.g_fMySQL) {
					// Create places this string after "ALTER TABLE t ADD ", so the embedded comma
					// starts a second ADD PRIMARY KEY clause in the same statement.
					sQuery = sName + " int NOT NULL AUTO_INCREMENT, ADD PRIMARY KEY (" + sName + ")";
				} else {
					sQuery = sName + " COUNTER CONSTRAINT PK_" + sName + "PrimaryKey PRIMARY KEY NOT NULL";
				}
			} else {
				// For Access, and for MySQL types that fail MySQLDefault, no DEFAULT or NOT NULL
				// is emitted; on Access, Create applies the default afterwards through
				// CreateDefault.
				if (__Global.__Current.g_fMSSQL || (__Global.__Current.g_fMySQL && MySQLDefault())) {
					sQuery = sName + " " + RenderColumnDef();
					if ("" != sDefaultVal) {
						sQuery = sQuery + " DEFAULT " + sDefaultVal;
					}

          if (bNotNull) {
            sQuery += " NOT NULL";
          }
				} else {
					sQuery = sName + " " + RenderColumnDef();
				}
			}

			sRet = sQuery;
			return sRet;
		}

		internal void Create(CDispatcher dispatch, string sTableName, bool bNewColumn) {
			Wasabi.Runtime.Error err = new Wasabi.Runtime.Error();

			int lCommandTimeout = 0;
			bool fChangedCommandTimeout = false;
			RecordSet rs = null;
			string sSQL = null;

			try {
				// The time we get isn't exact, so give us plenty to factor in the error
				lCommandTimeout = __Global.__Current.dbGlobal.CommandTimeout;
				__Global.__Current.dbGlobal.CommandTimeout = 1200;
				fChangedCommandTimeout = true;

			  rs = null;
				// WHERE 0 = 1 returns no rows, so this only tests whether the column can be
				// selected; any exception is recorded and leaves rs null.
				err.Resume = true;
				try {
					rs = __Global.__Current.dbGlobal.Execute("SELECT " + sName + " FROM " + sTableName + " WHERE 0 = 1");
				} catch(System.Exception exc) {
          err.LoadFromException(exc);
				}

				err.Resume = false;
				err.Clear();

				// A null rs means the probe failed, which is taken to mean the column is absent;
				// otherwise the probe recordset is just closed.
				if (null == rs) {
					sSQL = "ALTER TABLE " + sTableName + " ADD " + GenerateCreateString();
          __Global.__Current.g_SQLRunner.RunSQL(sSQL);
            
          //log the addition of the new column
          if (bNewColumn) {
            __Global.__Current.g_dul.LogCreateColumn(sTableName, sName);
          }
					if (!__Global.__Current.g_fMSSQL && !__Global.__Current.g_fMySQL) {
					  CreateDefault(sTableName);
					}
					// Existing rows receive the default only when the column is newly added, not
					// when ChangeDefinition re-creates it.
					if (bNewColumn && "" != sDefaultVal) {
						__Global.__Current.g_SQLRunner.RunSQL("UPDATE " + sTableName + " SET " + sName + " = " + sDefaultVal);
					}
          if (bNewColumn) {
            // dispatch is dereferenced only for new columns, which is why ChangeDefinition can
            // pass null with bNewColumn false.
            dispatch.AddHookFunction(sFunctionHook);
          }
				} else {
					__Global.__Current.CloseRS(ref rs);
				}
			} finally {
				if (fChangedCommandTimeout)
					__Global.__Current.dbGlobal.CommandTimeout = lCommandTimeout;
			}
		}

		/// <summary>
		/// Always returns true; an empty sDefaultVal returns before any catalog work is done.
		/// </summary>
		internal bool CreateDefault(string sTableName) {
			bool TempCreateDefault = false;
			object vOldVal = null;

			// This function cannot add defaults with MSSQL. Use ALTER TABLE ... ADD DEFAULT instead
			TempCreateDefault = true;
			if ("" == sDefaultVal) {
				return TempCreateDefault;
			}

		  string sDefault;
			// InStr and InStrRev are 1-based, so this tests for a single quote at both ends.
			// Example: 'abc' has length 5, and Mid(…, 2, 3) gives abc, which is then wrapped as
			// "abc".
			if (Wasabi.Runtime.Strings.InStr(sDefaultVal, "'") == 1 && (Wasabi.Runtime.Strings.InStrRev(sDefaultVal, "'") == Wasabi.Runtime.Strings.Len(sDefaultVal))) {
				sDefault = "\"" + Wasabi.Runtime.Strings.Mid(sDefaultVal, 2, Wasabi.Runtime.Strings.Len(sDefaultVal) - 2) + "\"";
			} else {
				sDefault = sDefaultVal;
			}

      Wasabi.Runtime.ADOXWrapper.Catalog catCat = __Global.__Current.GetADOXCatalog();
			catCat.ActiveConnection = __Global.__Current.dbGlobal;
			Wasabi.Runtime.ADOXWrapper.Table tblTable = catCat.Tables(sTableName);
			if (null != vDefault) {
				vOldVal = vDefault;
				// String values get embedded double quotes doubled and are wrapped in double
				// quotes, e.g. say "hi" becomes "say ""hi""".
				if (Wasabi.Runtime.Information.TypeName((object) vOldVal) == "String") {
					vOldVal = "\"" + Wasabi.Runtime.Conversion.CStr(vOldVal).Replace("\"", "\"\"") + "\"";
				}
				tblTable.Columns[sName].Properties["Default"].Value = vOldVal;
			} else {
				tblTable.Columns[sName].Properties["Default"].Value = sDefault;
			}
			catCat.Close();
			catCat = null;
			tblTable = null;
			return TempCreateDefault;
		}


		/// <summary>
		/// Unlike the constructor, this passes null arguments straight through, and it leaves
		/// fPrimaryKey and vDefault unchanged.
		/// </summary>
		internal void SetAttributes(string sNameInit, string sTypeInit, int nLengthInit, bool bNotNullInit, string sDefaultValInit, string sFunctionHookInit = "", string sDescInit = "") {
			sName = sNameInit;
			sType = sTypeInit;
			nLength = nLengthInit;
			sType = sTypeInit;
			bNotNull = bNotNullInit;
			sDefaultVal = sDefaultValInit;
			sFunctionHook = sFunctionHookInit;
			sDesc = sDescInit;
		} //END SUB SetAttributes

		/// <summary>
		/// Loads the whole schema just to find the CTable that ChangeDefinition needs for sTable.
		/// </summary>
		internal bool ChangeDef(string sTable) {
			CSchema schema = null;
			CTable table = null;
			bool RetVal = false;

			schema = new CSchema();
			schema.LoadTables();
			table = schema.LookupTable(sTable);
			RetVal = ChangeDefinition(table);

			return RetVal;
		} //END FUNCTION ChangeDef

		internal bool ChangeDefinition(CTable table) {
			Wasabi.Runtime.Error err = new Wasabi.Runtime.Error();
			string sTable = null;
			string sNameNew = null;
			CNotification notify = null;
			CDispatcher dispNoHook = null;
			bool TempChangeDefinition = false;

      sTable = table.sName;

		  TempChangeDefinition = false;
			sNameNew = sName + "New";
			// The temporary column is added as NULL so that copying the old values into it cannot
			// fail on missing data.
			__Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE " + sTable + " ADD " + sNameNew + " " + RenderColumnDef() + " NULL");
			err.Resume = true;
      try {
        	// A failed copy is recorded in err rather than thrown, so the cleanup below can run.
        	__Global.__Current.g_SQLRunner.RunSQL("UPDATE " + sTable + " SET " + sNameNew + " = " + sName + "");
      }
      catch(System.Exception exc) {
        err.LoadFromException(exc);
      }
			try {
				// For a NOT NULL column, remaining NULLs are filled with the default so the
				// re-created NOT NULL column can accept the copy back.
				if (bNotNull && Wasabi.Runtime.Strings.Len(sDefaultVal) > 0) {
					try {
						__Global.__Current.g_SQLRunner.RunSQL("UPDATE " + sTable + " SET " + sNameNew + " = " + sDefaultVal + " WHERE " + sNameNew + " IS NULL");
					} catch(System.Exception exc) {
            err.LoadFromException(exc);
					}
				}
			} catch(System.Exception exc) {
				err.Resume = true;
        if (err.Resume) {
          err.LoadFromException(exc);
        } else {
          throw;
        }
			}

			try {
				// On any recorded error, a notification is sent and the temporary column is
				// dropped. The method returns false with the original column untouched.
				if (0 != err.Number) {
					try {
						notify = new CNotification();
					} catch(System.Exception exc) {
            err.LoadFromException(exc);
					}
					try {
						notify.AddNotification(__Global.__Current.FB_NOTIFICATION_DATABASE_UPGRADE_ERROR, __Global.__Current.Swap3(__Global.__Current.FB_COLUMN_DEF_CHANGE_FAILED, sTable, sName, err.Description), "");
					} catch(System.Exception exc) {
            err.LoadFromException(exc);
					}
					try {
						__Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE " + sTable + " DROP COLUMN " + sName + "New");
					} catch(System.Exception exc) {
            err.LoadFromException(exc);
					}
					return TempChangeDefinition;
				}
			} catch(System.Exception exc) {
				err.Resume = true;
        if (err.Resume) {
          err.LoadFromException(exc);
        } else {
          throw;
        }
			}
			err.Resume = false;
			err.Clear();

			// Constraints on the column are removed before the column itself is dropped.
			DropConstraints(sTable);

			__Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE " + sTable + " DROP COLUMN " + sName + "");
			dispNoHook = null;
			// With bNewColumn false, the probe finds the dropped column missing and re-adds it
			// with the current definition. Logging, the default UPDATE and the hook are skipped,
			// so the null dispatcher is never used.
			Create(dispNoHook, sTable, false);
			__Global.__Current.g_SQLRunner.RunSQL("UPDATE " + sTable + " SET " + sName + " = " + sName + "New");
			__Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE " + sTable + " DROP COLUMN " + sName + "New");
			// Indices are rebuilt last, once the re-created column holds its data again.
			table.CreateIndices();
			TempChangeDefinition = true;
			return TempChangeDefinition;
		} //END FUNCTION ChangeDefinition

		internal void DropConstraints(string sTable) {
      __Global.__Current.DropColumnConstraints(sTable, sName);
		} //END SUB DropConstraints

		internal void RenderHTML() {
			// Writes one list item giving the name and the lowercased rendered type for the
			// current backend, followed by the description if one is set.
			__Global.__Current.Response.Write("\r\n\t\t<li><b>" + sName + "</b> (" + Wasabi.Runtime.Strings.LCase(RenderColumnDef()) + ")");
			if (Wasabi.Runtime.Strings.Len(sDesc) > 0) {
				__Global.__Current.Response.Write(" - " + sDesc);
			}
			__Global.__Current.Response.Write("</li>");
		} //END SUB RenderHTML

    /// <summary>
    /// Uses the same zero-row probe as Create: true if the SELECT succeeded, false if it threw.
    /// </summary>
    private static bool CheckColumnExists(string sTable, string sColumn) {
      Wasabi.Runtime.Error err = new Wasabi.Runtime.Error();
      Wasabi.Runtime.ADO.RecordSet rs = null;
      bool fRet = false;

      rs = null;
      err.Resume = true;
      try {
        rs = __Global.__Current.dbGlobal.Execute("SELECT " + sColumn + " FROM " + sTable + " WHERE 0 = 1");
      } catch (System.Exception exc) {
        err.LoadFromException(exc);
      }

      err.Resume = false;
      err.Clear();

      fRet = !(null == rs);
      __Global.__Current.CloseRS(ref rs);

      return fRet;
    }

    /// <summary>
    /// Returns true only when the column existed and was dropped; its constraints are removed
    /// first.
    /// </summary>
    internal static bool DropColumnIfExists(string sTable, string sColumn) {
      bool RetVal = false;

      RetVal = false;
      if (CheckColumnExists(sTable, sColumn)) {
        __Global.__Current.DropColumnConstraints(sTable, sColumn);
        __Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE " + sTable + " DROP COLUMN " + sColumn);
        RetVal = true;
      }

      return RetVal;
    }
	} //END CLASS CColumn
} //End Namespace ObdaLor.DrataRa
