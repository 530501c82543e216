/*
 * Runs the schema changes that must happen before the main upgrade of a database whose stored
 * version is oldVersion. Each step is gated by a version threshold, so a database skips the steps
 * meant only for older versions, and the steps run in ascending threshold order. Most steps turn
 * on Resume on one shared Error object, record any exception instead of letting it propagate, then
 * clear it, so a failed drop or alter does not stop the later steps.
 */
namespace ObdaLor.DrataRa {
	using System;
	using System.Collections;
	using System.Web;
	using ObdaLor.DateTime;
	using ObdaLor.Utilities;
	using Wasabi.Runtime;

	internal partial class CSchema {
		
		internal void PreUpdates(int oldVersion) {
			// A version of zero or below returns before any step runs.
			if (oldVersion <= 0)
				return;
			CIndex cIx = null;
			string stableName = null;
			IEnumerator e;
			CIndex cIxRename = null;

			Error e3 = new Error();
			// For a database older than 400 on MSSQL, the BugEvent full-text index is dropped;
			// then, for each listed table, the old "ix" index is dropped and either older
			// primary-key name is renamed to the table name plus "PrimaryKey".
			if (oldVersion < 400) {
				if (__Global.__Current.g_fMSSQL) {
					cIx = new CIndex();
					cIx.sName = "fulltextindex";
					cIx.sArg = "s";
					cIx.sKeyColIndex = "BugEventPrimaryKey";
					cIx.sType = "fulltext";
					cIx.DropFulltextIfExists("BugEvent");

					string[] arsTables = new string[] { "Area", "Bug", "BugEvent", "CVS", "Filter", "FixFor", "Person", "Priority", "Project", "Mailbox" };
					for (e = ((IEnumerable)arsTables).GetEnumerator(); e.MoveNext(); ) {
						stableName = (string)e.Current;
						cIxRename = new CIndex();
						cIxRename.sName = "ix" + stableName;
						cIxRename.DropIfExists(stableName);
						cIxRename = new CIndex();
						cIxRename.sName = ("aaaaa" + stableName + "_PK");
						cIxRename.RenameIfExists(stableName, stableName + "PrimaryKey");
						cIxRename = new CIndex();
						cIxRename.sName = ("PK_" + stableName);
						cIxRename.RenameIfExists(stableName, stableName + "PrimaryKey");
					}
				}
			}
			if (oldVersion < 574) {
				// Resume and Clear bracket the attempt, so if the Dictionary table is already
				// gone, the error is recorded and then discarded.
				e3.Resume = true;
				try {
					__Global.__Current.g_SQLRunner.RunSQL("DROP TABLE Dictionary");
				}
				catch (System.Exception e2) {
					e3.LoadFromException(e2);
				}
				e3.Resume = false;
				e3.Clear();
			}
			if (oldVersion < 629) {
				if (dispatch.HasFulltextIndices()) {
					dispatch.RemoveFulltextIndices();
				}
			}
			
			if (oldVersion < 700) {
				DrataRa7BugEventUpgrade();
			}

			if (oldVersion < 711) {
				e3.Resume = true;
				try {
					if (__Global.__Current.g_fMySQL) {
						try {
							__Global.__Current.g_SQLRunner.RunSQL("ALTER DATABASE DEFAULT CHARACTER SET latin1");
						}
						catch (System.Exception e2) {
							e3.LoadFromException(e2);
						}
						
						try {
							__Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE FBLock CONVERT TO CHARACTER SET latin1");
						}
						catch (System.Exception e2) {
							e3.LoadFromException(e2);
						}
					}
				}
				catch (System.Exception ex) {
					// Resume is set just before the check, so an exception from the outer block is
					// recorded rather than rethrown.
					e3.Resume = true;
					if (e3.Resume)
						e3.LoadFromException(ex);
					else
						throw;
				}
				e3.Resume = false;
				e3.Clear();
			}

			if (oldVersion < 712) {
				e3.Resume = true;
				try {
					if (__Global.__Current.g_fMySQL) {
						try {
							__Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE Bug MODIFY sLatestTextSummary VARCHAR(512)");
						}
						catch (System.Exception e2) {
							e3.LoadFromException(e2);
						}
					}
				}
				catch (System.Exception ex) {
					e3.Resume = true;
					if (e3.Resume)
						e3.LoadFromException(ex);
					else
						throw;
				}
				e3.Resume = false;
				e3.Clear();
			}

			if (oldVersion < 725) {
				e3.Resume = true;
				try {
					__Global.__Current.g_SQLRunner.RunSQL("DROP TABLE TitleWord");
				}
				catch (System.Exception e2) {
					e3.LoadFromException(e2);
				}
				e3.Resume = false;
				e3.Clear();
			}
			if (oldVersion < 734) {
				
				// Only MySQL gets the wider sEmail column; other databases skip this step without
				// touching e3.
				if (__Global.__Current.g_fMySQL) {
					e3.Resume = true;
					try {
						__Global.__Current.g_SQLRunner.RunSQL("ALTER TABLE Person MODIFY sEmail VARCHAR(200)");
					}
					catch (System.Exception ex) {
						e3.LoadFromException(ex);
					}
					e3.Resume = false;
					e3.Clear();
				}
			}

			if (oldVersion < 740) {
				e3.Resume = true;
				try {
					CColumn.DropColumnIfExists("Duplicates", "ixDuplicate");
				}
				catch (System.Exception e2) {
					e3.LoadFromException(e2);
				}
				e3.Resume = false;
				e3.Clear();
			}
		}

		internal void ReversePreUpdates(int oldVersion) {
			// Returns at once for version 0, and no reverse steps follow for any other version
			// either.
			if (oldVersion == 0)
				return;
		}

		internal void LogFinalUpdateBegin(string sMsg) {
			// Both logging helpers pass the message unchanged to the global update logger.
			__Global.__Current.g_dul.LogFinalUpdateBegin(sMsg);
		}

		internal void LogFinalUpdateDone(string sMsg) {
			__Global.__Current.g_dul.LogFinalUpdateDone(sMsg);
		}
	}
}
