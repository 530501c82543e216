/*
 * Decides what to show when the database is missing, unreadable, too old or too new, and runs
 * schema upgrades that can be rolled back. DBVersion caches the number that DBVersionForConnection
 * reads from the Version table. InvalidDatabase compares that number with
 * ALLOW_LOGIN_ABOVE_DB_VERSION and shows either an upgrade offer or a logon form. The upgrade
 * offer links back with pre=preUpgradeDatabase, which leads to UpgradeWithRollback and then
 * UpgradeDatabaseVersion. Helpers build quoted SQL to create, attach, detach and drop SQL Server,
 * MySQL and Access databases, and the remaining methods render database copy progress and hold the
 * localized strings these pages print.
 */
namespace ObdaLor.DrataRa {

	internal partial class __Global : Wasabi.Runtime.GlobalBase {
		/// <summary>
		/// Tests the type by trying the cast. A different exception type throws, and the catch
		/// turns that into false. A null ex casts without throwing, so null yields true.
		/// </summary>
		internal bool IsFieldException(System.Exception ex) {
			ObdaLor.DrataRa.Exception.FieldException oException=null;
			bool fResult=false;
			try{
				oException=((ObdaLor.DrataRa.Exception.FieldException)(System.Object)ex);
				fResult=true;
			}
			catch(System.Exception) {
				fResult=false;
			}

			return fResult;
		}
		/// <summary>
		/// Uses the same cast-and-catch test as IsFieldException, here for MissingFieldException,
		/// and null again yields true.
		/// </summary>
		internal bool IsMissingFieldException(System.Exception ex) {
			ObdaLor.DrataRa.Exception.MissingFieldException oException=null;
			bool fResult=false;
			try{
				oException=((ObdaLor.DrataRa.Exception.MissingFieldException)(System.Object)ex);
				fResult=true;
			}
			catch(System.Exception) {
				fResult=false;
			}

			return fResult;
		}
		/// <summary>
		/// Uses the same cast-and-catch test, here for DuplicateFieldValueException, and null
		/// yields true.
		/// </summary>
		internal bool IsDuplicateFieldValueException(System.Exception ex) {
			ObdaLor.DrataRa.Exception.DuplicateFieldValueException oException=null;
			bool fResult=false;
			try{
				oException=((ObdaLor.DrataRa.Exception.DuplicateFieldValueException)(System.Object)ex);
				fResult=true;
			}
			catch(System.Exception) {
				fResult=false;
			}

			return fResult;
		}
		internal void Exceptions_was() {
		}

		#region Accordion windows
		/// <summary>
		/// Starts false once CAccordionBox_was has run.
		/// </summary>
		public bool g_fAccordionJSTagged;

		internal void CAccordionBox_was() 
		{ 
			// One-time guard: after the flag is set on the next line, later calls return without
			// resetting g_fAccordionJSTagged.
			if (CAccordionBox_wasHasRun)
				return;
			CAccordionBox_wasHasRun=true;

			g_fAccordionJSTagged=false;
		}
		#endregion
		#region Constants
		/// <summary>
		/// The full pixel width of the bar drawn by ShowProgressBar, which splits it into a blue
		/// cell and a gray cell by percentage.
		/// </summary>
		public const double cPixStatusBarWidth=200;
		#endregion

		#region DBVersion
		/// <summary>
		/// The version threshold. Below it, InvalidDatabase offers the upgrade to any visitor
		/// without a logon. At or above it, only an administrator gets the upgrade link.
		/// </summary>
		public const int ALLOW_LOGIN_ABOVE_DB_VERSION=328;
		/// <summary>
		/// Holds DBVersion's cached result. Zero also means "not cached", so a failed or negative
		/// read is tried again on the next call.
		/// </summary>
		int __DBVersion_nResultCached;
		bool __DBVersion_nResultCached_inited=false;
		/// <summary>
		/// Writes the page shown when the schema version doesn't match, then ends the response.
		/// fError decides the outcome. When true, the page shows the upgrade offer, or runs the
		/// upgrade for pre=preUpgradeDatabase. When false, it shows a note to contact the
		/// administrator plus the logon form. Trace: DBVersion 200 sets fError at once, because 200
		/// is below 328. DBVersion 400 sets it only after the request turns out to come from an
		/// administrator.
		/// </summary>
		internal void InvalidDatabase(){
			Wasabi.Runtime.Error oError=null;
			bool fError=false;
			bool fReInitLogon=false;
			bool fPasswordCorrect=false;
			bool fLogonFailed=false;
			bool fLoggedOn=false;
			ObdaLor.DrataRa.CPerson oPerson=null;
			string sTitle=null;
			string sButton=null;
			bool fHtmlBody=false;

			fError=false;
			fReInitLogon=false;
			fPasswordCorrect=false;
			fLogonFailed=false;
			fLoggedOn=false;

			System.Exception oException;
			// A negative version means there is no connection or neither table could be read (see
			// DBVersionForConnection), so only the invalid-database text is written.
			if ((DBVersion()<0)) {
				Response.Write(FB_INVALID_DATABASE);
				Response.End();
			}
			else {
				if ((DBVersion()<ALLOW_LOGIN_ABOVE_DB_VERSION)) {
					fError=true;
				}
				else {
					// A posted logon is handled here, before the IsNormalUser and IsAdmin checks
					// further down, so those checks see the result of this attempt.
					if ((Request["pre"]=="preLogon")) {
						// Resume=true records each logon exception in oError instead of letting it
						// escape, so the page is rendered either way.
						oError=new Wasabi.Runtime.Error();
						oError.Resume=true;
						try {
							// There are three logon routes. LDAP is used when the configured auth
							// type calls for it. A typed user name is used when both the name text
							// box and passwords are enabled. Otherwise the person id chosen on the
							// form is used.
							if (IsLDAPAuthType(g_config.iAuthType)) {
								try {
									fPasswordCorrect=ObdaLor.DrataRa.CPersonList.LogonLDAP(((string)Request["sPerson"]),((string)Request["sPassword"]),BoolRequest("fRememberPassword"));
								}
								catch(System.Exception ex) {
									oException=ex;
									oError.LoadFromException(oException);
								}
							}
							else {
								try {
									if (((g_config.fLogOnTextBox && g_config.fPasswordEnable))) {
										try {
											fPasswordCorrect=ObdaLor.DrataRa.CPersonList.LogonWithName(((string)Request["sPerson"]),((string)Request["sPassword"]),BoolRequest("fRememberPassword"),ref fReInitLogon,false);
										}
										catch(System.Exception ex) {
											oException=ex;
											oError.LoadFromException(oException);
										}
									}
									else {
										try {
											fPasswordCorrect=ObdaLor.DrataRa.CPersonList.Logon(IntRequest("ixPerson"),((string)Request["sPassword"]),BoolRequest("fRememberPassword"));
										}
										catch(System.Exception ex) {
											oException=ex;
											oError.LoadFromException(oException);
										}
									}
								}
								catch(System.Exception ex) {
									oException=ex;
									oError.Resume=true;
									if (oError.Resume) {
										oError.LoadFromException(oException);
									}
									else {
										throw ;
									}
								}
							}
						}
						catch(System.Exception ex) {
							oException=ex;
							oError.Resume=true;
							if (oError.Resume) {
								oError.LoadFromException(oException);
							}
							else {
								throw ;
							}
						}
						try {
							if ((oError.Number!=0)) {
								try {
									fLoggedOn=true;
								}
								catch(System.Exception ex) {
									oException=ex;
									oError.LoadFromException(oException);
								}
							}
						}
						catch(System.Exception ex) {
							oException=ex;
							oError.Resume=true;
							if (oError.Resume) {
								oError.LoadFromException(oException);
							}
							else {
								throw ;
							}
						}
						// Resets error capture, which drops any logon exception. The outcome is
						// then judged only from fPasswordCorrect, fReInitLogon and fLoggedOn.
						oError.Resume=false;
						oError.Clear();
						// fLogonFailed goes to LogOn below. It stays false when the visitor is
						// already a normal user, or when the logon asked for re-initialisation.
						if ((!(fPasswordCorrect) && !(IsNormalUser()))) {
							if ((!(fReInitLogon) && !(fLoggedOn))) {
								fLogonFailed=true;
							}
						}
					}
					else {
						SetCookieTest();
					}

					// g_fAdmin is set from the person's stored permissions before IsAdmin is
					// checked on the next lines.
					if (IsNormalUser()) {
						oPerson=new ObdaLor.DrataRa.CPerson();
						oPerson.LoadPermissions(GetPersonID());
						g_fAdmin=oPerson.fAdministrator;
					}
					if (IsAdmin()) {
						fError=true;
					}
				}
			}

			// These are the default wordings. The non-Windows branch below replaces them with the
			// new-database wording while the version is still below the threshold.
			sTitle=FB_DATABASE_NEEDS_UPGRADE;
			sButton=FB_UPGRADE_THE_DATABASE;

			// On non-Windows hosts, the full header is used only when the version is at or above
			// the threshold. Below it, a bare html/body shell is written, and fHtmlBody later
			// picks the matching closing markup.
			if (Wasabi.Runtime.Information.IsRunningWindows()) {
				HtmlHeader(FB_DRATARA,true,"");
			}
			else {
				fHtmlBody=false;
				if (!(DBVersion()<ALLOW_LOGIN_ABOVE_DB_VERSION)) {
					fHtmlBody=true;
					HtmlHeader(FB_DRATARA,true,"");
				}
				else {
					Response.Write("<html><body>");
					sTitle=FB_DATABASE_NEW_PHP;
					sButton=FB_CREATE_THE_DATABASE;
				}
			}

			Response.Write("\r\n");
			Response.Write("		<div class=insideIndent>\r\n");
			Response.Write("			<h1 class=\"headline\">");
			Response.Write(FB_DATABASE_REQUIRES_UPGRADE);
			Response.Write("</h1>\r\n");
			Response.Write("	");
			if (fError) {
				// This is the second request: the upgrade link written in the else branch below
				// points back here with pre=preUpgradeDatabase.
				if ((Request["pre"]=="preUpgradeDatabase")) {
					// Only a true result commits g_config. On failure, UpgradeWithRollback has
					// already written its rollback report, and the page adds a correction note.
					if (UpgradeWithRollback(false)) {
						g_config.Commit();
						Response.Write(Swap1(FB_DATABASE_UPGRADE_SUCCESSFUL,Wasabi.Runtime.Conversion.CStr(DB_VERSION)));
						Response.Write(" &nbsp;&nbsp;<a href=\"default.asp\">");
						Response.Write(FB_OK);
						Response.Write("</a>");
					}
					else {
						Response.Write(FB_DB_UPGRADE_CORRECT_ERRORS);
						Response.Write(" &nbsp;&nbsp;<a href=\"default.asp\">");
						Response.Write(FB_OK);
						Response.Write("</a>");
					}
				}
				else {
					Response.Write("\r\n\r\n");
					Response.Write("				");
					// Swap2 fills in the current version and the target version, for example 200
					// and DB_VERSION.
					Response.Write(Swap2(sTitle,Wasabi.Runtime.Conversion.CStr(DBVersion()),Wasabi.Runtime.Conversion.CStr(DB_VERSION)));
					Response.Write(" <br/>\r\n");
					Response.Write("				");
					Response.Write(InsertURL(sButton,"default.asp?pre=preUpgradeDatabase"));
					Response.Write(" <br/>\r\n\r\n");
					Response.Write("			");
				}
			}
			else {
				Response.Write("\r\n");
				Response.Write("			");
				Response.Write(Swap2(FB_DATABASE_NEEDS_UPGRADE,Wasabi.Runtime.Conversion.CStr(DBVersion()),Wasabi.Runtime.Conversion.CStr(DB_VERSION)));
				Response.Write("<br/>\r\n");
				Response.Write("			");
				Response.Write(FB_CONTACT_ADMIN_FOR_DB_UPGRADE);
				Response.Write("<br/>\r\n");
				Response.Write("			");
				// The must-be-admin note appears only after a logon post, either for a signed-in
				// non-administrator or when fLoggedOn was set.
				if ((Request["pre"]=="preLogon" && ((IsAnyUser() && !(IsAdmin())) || fLoggedOn))) {
					Response.Write("\r\n");
					Response.Write("				<br /><span class=\"errorMessage\">");
					Response.Write(FB_MUST_BE_ADMIN_TO_UPGRADE);
					Response.Write("</span><br/>\r\n");
					Response.Write("			");
				}
				Response.Write("\r\n");
				Response.Write("			<ul class=\"menu\"> \r\n");
				Response.Write("			");
				// Renders the logon form, flagging a failed attempt and passing fReInitLogon on.
				LogOn(fLogonFailed,fReInitLogon,true);
				Response.Write("\r\n");
				Response.Write("		");
			}

			Response.Write("<div class=insideIndent>");
			// The closing markup mirrors the opening choice: HtmlFooter whenever HtmlHeader was
			// used, otherwise a bare closing body/html pair.
			if (Wasabi.Runtime.Information.IsRunningWindows()) {
				HtmlFooter();
			}
			else {
				if (fHtmlBody) {
					HtmlFooter();
				}
				else {
					Response.Write("</body></html>");
				}
			}
			Response.End();
		}
		/// <summary>
		/// A configured down message replaces the generic page. Otherwise CorrectDatabase prints
		/// FB_NO_DATABASE with the error text in bold.
		/// </summary>
		internal void NoDatabase(string sError) {
			if (!(IsNothingOrEmpty(g_config.sDatabaseDownMessage))) {
				Response.Write(g_config.sDatabaseDownMessage);
			}
			else {
				CorrectDatabase(FB_NO_DATABASE,"Error: "+sError);
			}
		}
		/// <summary>
		/// Used when the database reports a newer version than DB_VERSION. It prints both numbers
		/// and ends the response.
		/// </summary>
		internal void DBVerTooHigh() {
			string sMessage=null;
			sMessage=Swap2(FB_DATABASE_VER_TOO_HIGH,Wasabi.Runtime.Conversion.CStr(DBVersion()),Wasabi.Runtime.Conversion.CStr(DB_VERSION));
			CorrectDatabase(sMessage,"");
			Response.End();
		}
		/// <summary>
		/// Writes a minimal error page with setup hints and closes it with HtmlFooterEnd. It does
		/// not end the response itself, so callers such as DBVerTooHigh do that afterwards.
		/// </summary>
		internal void CorrectDatabase(string sMessage,string sError) {
			HtmlHeaderMinimal(FB_DRATARA,false,"");
			Response.Write("<div class=\"insideIndent\">\r\n");
			Response.Write("	");
			Response.Write(sMessage);
			Response.Write("\r\n");
			Response.Write("	<br /><br /><strong> ");
			Response.Write(sError);
			Response.Write(" </strong>\r\n");
			Response.Write("	");
			if (Wasabi.Runtime.Information.IsRunningWindows()) {
				Response.Write("	\r\n");
				Response.Write("		");
				Response.Write(FB_CORRECT_DATABASE_1);
				Response.Write("\r\n");
				Response.Write("		");
				// The site's physical folder is shown with forward slashes, and two reference
				// links are inserted into the second hint.
				Response.Write(InsertURL(InsertURL(Swap1(FB_CORRECT_DATABASE_2,Wasabi.Runtime.Strings.Replace(Server.MapPath("."),"\\","/",null,null,null)),"http://www.connectionstrings.com"),"http://kb.vendor.example/dbsetup/SqlServerOnly-2.html"));
				Response.Write("\r\n");
				Response.Write("		");
				Response.Write(FB_CORRECT_DATABASE_3);
				Response.Write("\r\n");
				Response.Write("		");
				Response.Write(FB_CORRECT_DATABASE_4);
				Response.Write("\r\n");
				Response.Write("		");
				Response.Write(FB_CORRECT_DATABASE_5);
				Response.Write("\r\n");
				Response.Write("	");
			}
			else {
				Response.Write("\r\n");
				Response.Write("		");
				Response.Write(FB_CORRECT_DATABASE_PHP);
				Response.Write("\r\n");
				Response.Write("	");
			}
			Response.Write("\r\n");
			Response.Write("	\r\n");
			Response.Write("	</div>");
			HtmlFooterEnd();
		}
		/// <summary>
		/// Returns the schema version. It reads the version once and reuses the cached value unless
		/// fForce is true; a null fForce counts as false. Trace: a first call that reads 350 caches
		/// 350. A read that returns -1 caches 0, so the next call queries again while this caller
		/// gets -1. A read that throws leaves n at 0 and also caches 0.
		/// </summary>
		internal int DBVersion(System.Nullable<System.Boolean> fForce=false) {
			int n=0;
			// Lazily initialises the cache pair. The value is left at zero, which the next test
			// treats as not cached.
			if (!(__DBVersion_nResultCached_inited)) { __DBVersion_nResultCached=default(int);__DBVersion_nResultCached_inited=true; }
			if ((__DBVersion_nResultCached!=0 && !(fForce.HasValue?((bool) fForce):false))) {
				n=__DBVersion_nResultCached;
			}
			else {
				try {
					n=DBVersionForConnection(dbGlobal);
				}
				catch(System.Exception) {
				}
				// Negative results are clamped to zero before caching, so they are never served
				// from the cache.
				__DBVersion_nResultCached=Wasabi.Runtime.Math.Max(n,0);
			}
			return n;
		}
		/// <summary>
		/// Derives a version from what the schema holds. It returns -1 for no connection or when
		/// neither table exists, 100 when the BugEvent table exists but the Version table is
		/// missing or empty, and otherwise the stored ixVersion. A failing SELECT is swallowed: rs
		/// stays null and that step is skipped.
		/// </summary>
		internal int DBVersionForConnection(Wasabi.Runtime.ADO.Connection db) {
			Wasabi.Runtime.ADO.RecordSet rs=null;
			int n=0;

			n=-1;
			if (db==null)
				return n;
				rs=null;
				try {
					// Probes only for the BugEvent table's existence. Success alone sets 100,
					// whatever rows come back.
					rs=db.Execute("SELECT ixBugEvent from BugEvent WHERE ixBugEvent = 0");
				}
				catch(System.Exception) {
				}
				if (rs!=null) {
					n=100;
					CloseRS(ref rs);
				}

				rs=null;
				try {
					rs=db.Execute("SELECT ixVersion from Version");
				}
				catch(System.Exception) {
				}
				if (rs!=null) {
					if (!(rs.EOF)) {
						n=Wasabi.Runtime.Conversion.CLng((int)rs["ixVersion"].Value);
					}
					else {
						// An empty Version table gets a zero row inserted. n becomes 0 only if
						// BugEvent was missing; with BugEvent present it stays 100.
						db.ExecuteNonQuery("INSERT INTO Version (ixVersion) VALUES (0)");
						if ((n==-1)) {
							n=0;
						}
					}
					CloseRS(ref rs);
				}
			return n;
		}
		/// <summary>
		/// Runs the upgrade with error capture. On an exception it writes the rolled-back message,
		/// the error text and the list from g_dul.PrintAllReverseActions, then calls
		/// g_dul.ReverseAllActions and repeats the error inside an HTML comment. Each of these
		/// steps has its own catch, so one failing write doesn't stop the later ones. A false
		/// result without an exception skips both the report and the action-stack deletion.
		/// </summary>
		internal bool UpgradeWithRollback(bool fForce) {
			Wasabi.Runtime.Error oError=null;
			bool fResult=false;
			System.Text.StringBuilder oBuilder=null;

			fResult=false;
			oError=new Wasabi.Runtime.Error();
			oError.Resume=true;
			System.Exception oException;
			try {
				fResult=UpgradeDatabaseVersion(fForce);
			}
			catch(System.Exception ex) {
				oException=ex;
				oError.LoadFromException(oException);
			}
			try {
				if ((oError.Number!=0)) {
					try {
						fResult=false;
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write("\r\n");
						Response.Write("				<span class=\"errorLabel\">");
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write(FB_DB_UPGRADE_ROLLED_BACK);
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write("</span>\r\n");
						Response.Write("				<span class=\"errorLabel\" style=\"color:#000000\">");
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write(oError.ToString());
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write("<br /><br /></span>\r\n");
						Response.Write("			");
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						oBuilder=new System.Text.StringBuilder();
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					// The list is written out before ReverseAllActions runs on the same g_dul.
					try {
						g_dul.PrintAllReverseActions(oBuilder);
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write("\r\n");
						Response.Write("				<span class=\"errorLabel\" style=\"color:#000000\">Actions:");
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write(oBuilder.ToString());
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write("<br />End list<br /></span>\r\n");
						Response.Write("			");
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						g_dul.ReverseAllActions();
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write("<!--\r\n");
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write(oError.ToString());
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
					try {
						Response.Write("\r\n -->");
					}
					catch(System.Exception ex) {
						oException=ex;
						oError.LoadFromException(oException);
					}
				}
			}
			catch(System.Exception ex) {
				oException=ex;
				oError.Resume=true;
				if (oError.Resume) {
					oError.LoadFromException(oException);
				}
				else {
					throw ;
				}
			}
			oError.Resume=false;
			oError.Clear();
			if (fResult) {
				// Runs only when the upgrade returned true and no exception occurred.
				g_dul.DeleteActionStack();
			}
			return fResult;
		}
		/// <summary>
		/// Loads language and custom-field settings and raises the script timeout to 1800 before
		/// CSchema.UpdateDB runs from the cached version. DBVersion(true) then re-reads and
		/// re-caches the version whether UpdateDB succeeded or not, so later calls see the schema
		/// as it now stands. With no dbGlobal, it returns false without touching the schema.
		/// </summary>
		internal bool UpgradeDatabaseVersion(bool fForce) {
			ObdaLor.DrataRa.CSchema oSchema=null;
			bool fResult=false;

			LoadSiteLanguage();
			g_config.LoadCustomFieldsForDatabaseUpgrade();
			SetScriptTimeout(1800);
			fResult=false;
			oSchema=new ObdaLor.DrataRa.CSchema();
			if ((dbGlobal!=null)) {
				if (oSchema.UpdateDB(DBVersion(),fForce)) {
					fResult=true;
				}
				DBVersion(true);
			}
			return fResult;
		}
		/// <summary>
		/// Acts only on an Access database reached through MSDASQL. It closes dbGlobal and reopens
		/// it with a Jet OLE DB connection string built from the current catalog, adding .mdb when
		/// it is missing, so bugs becomes bugs.mdb. Any other connection is left as it is.
		/// </summary>
		internal void GetUpgradeConnection() {
			string sPath=null;
			string sNewConnectString=null;

			if (dbGlobal.IsMSDASQL) {
				if (dbGlobal.IsAccess) {
					sPath=dbGlobal.CurrentCatalog;
					if (!(Wasabi.Runtime.Strings.Right(sPath,4)==".mdb")) {
						sPath=sPath+".mdb";
					}
					sNewConnectString="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+sPath;
					dbGlobal.Close();
					dbGlobal=new Wasabi.Runtime.ADO.Connection();
					dbGlobal.Open(sNewConnectString);
				}
			}
		}
		internal void ForceDatabaseCheck() {
			UpgradeWithRollback(true);
			Response.Write("<br/><b>");
			Response.Write(FB_DATABASE_CHECK_COMPLETE);
			Response.Write("</b><br/>");
		}
		/// <summary>
		/// Wraps s in single quotes and doubles any embedded quotes, so it's becomes 'it''s'. Null
		/// becomes ''.
		/// </summary>
		private static string SqlQuoteString(string s) {
			return "'"+(s==null ? "" : s.Replace("'","''"))+"'";
		}
		/// <summary>
		/// Bracket-quotes a SQL Server identifier and doubles closing brackets, so a]b becomes
		/// [a]]b].
		/// </summary>
		private static string SqlQuoteMSSQLName(string s) {
			return "["+(s==null ? "" : s.Replace("]","]]"))+"]";
		}
		/// <summary>
		/// Backtick-quotes a MySQL identifier and doubles embedded backticks.
		/// </summary>
		private static string SqlQuoteMySQLName(string s) {
			return "`"+(s==null ? "" : s.Replace("`","``"))+"`";
		}
		/// <summary>
		/// Builds CREATE DATABASE. The data-file clause and the log-file clause are each added only
		/// when their path is non-empty. The log's logical name is the database name plus _log, so
		/// name X gives ON (NAME = [X], ...) LOG ON (NAME = [X_log], ...).
		/// </summary>
		internal void CreateMSSQLDatabase(Wasabi.Runtime.ADO.Connection dbMaster,string sDBName,string sFileName,string sLogFileName) {
			string sSQL=null;

			sSQL="CREATE DATABASE "+SqlQuoteMSSQLName(sDBName);
			if (!(IsNothingOrEmpty(sFileName))) {
				sSQL=sSQL+" ON (NAME = "+SqlQuoteMSSQLName(sDBName)+", FILENAME = "+SqlQuoteString(sFileName)+")";
			}
			if (!(IsNothingOrEmpty(sLogFileName))) {
				sSQL=sSQL+" LOG ON (NAME = "+SqlQuoteMSSQLName(sDBName+"_log")+", FILENAME = "+SqlQuoteString(sLogFileName)+")";
			}
			dbMaster.ExecuteNonQuery(sSQL);
		}
		internal void DetachMSSQLDatabase(Wasabi.Runtime.ADO.Connection dbMaster,string sDBName) {
			// Switching to single-user with immediate rollback ends other sessions first, because
			// sp_detach_db fails while the database is in use.
			dbMaster.ExecuteNonQuery("ALTER DATABASE "+SqlQuoteMSSQLName(sDBName)+" SET SINGLE_USER WITH ROLLBACK IMMEDIATE");
			dbMaster.ExecuteNonQuery("sp_detach_db "+SqlQuoteString(sDBName));
		}
		internal void AttachMSSQLDatabase(Wasabi.Runtime.ADO.Connection dbMaster,string sDBName,string sFileName) {
			dbMaster.ExecuteNonQuery("sp_attach_db "+SqlQuoteString(sDBName)+", "+SqlQuoteString(sFileName));
		}
		/// <summary>
		/// Drops a SQL Server database. The single-user step may fail, for example when the
		/// database is absent; that error is recorded and then discarded. DROP runs regardless, and
		/// its own errors reach the caller.
		/// </summary>
		internal void DeleteMSSQLDatabase(Wasabi.Runtime.ADO.Connection dbMaster,string sDBName) {
			Wasabi.Runtime.Error oError=null;

			oError=new Wasabi.Runtime.Error();
			oError.Resume=true;
			try {
				dbMaster.ExecuteNonQuery("ALTER DATABASE "+SqlQuoteMSSQLName(sDBName)+" SET SINGLE_USER WITH ROLLBACK IMMEDIATE");
			}
			catch(System.Exception ex) {
				oError.LoadFromException(ex);
			}
			oError.Resume=false;
			oError.Clear();
			dbMaster.ExecuteNonQuery("DROP DATABASE "+SqlQuoteMSSQLName(sDBName));
		}
		/// <summary>
		/// Removes the AttachDBFilename key, its value and one following semicolon, ignoring case.
		/// For example, Server=s;AttachDBFilename=a.mdf;Database=d becomes Server=s;Database=d. A
		/// string without the key comes back unchanged.
		/// </summary>
		internal string RemoveAttachDBFilename(string sConnectionString) {
			Wasabi.Runtime.RegExp oRegExp=null;
			string sResult=null;

			oRegExp=new Wasabi.Runtime.RegExp(null);
			oRegExp.IgnoreCase=true;
			oRegExp.Pattern="AttachDBFilename=([^;])+(;?)";
			sResult=oRegExp.Replace(sConnectionString,"");
			return sResult;
		}
		/// <summary>
		/// Passes the string as given and, only when stripping AttachDBFilename changes it, also
		/// the stripped form to ClearDBConnectionPoolImpl.
		/// </summary>
		internal void ClearDBConnectionPool(string sConnectionString) {
			string sConnectionStringTry2=null;

			ClearDBConnectionPoolImpl(sConnectionString);
			sConnectionStringTry2=RemoveAttachDBFilename(sConnectionString);
			if (!(sConnectionString==sConnectionStringTry2)) {
				ClearDBConnectionPoolImpl(sConnectionStringTry2);
			}
		}
		internal void ClearDBConnectionPoolImpl(string sConnectionString) {
		}
		/// <summary>
		/// The database name is backtick-quoted through SqlQuoteMySQLName, as in
		/// DeleteMySQLDatabase below.
		/// </summary>
		internal void CreateMySQLDatabase(Wasabi.Runtime.ADO.Connection dbMaster,string sDBName) {
			dbMaster.ExecuteNonQuery("CREATE DATABASE "+SqlQuoteMySQLName(sDBName));
		}
		internal void DeleteMySQLDatabase(Wasabi.Runtime.ADO.Connection dbMaster,string sDBName) {
			dbMaster.ExecuteNonQuery("DROP DATABASE "+SqlQuoteMySQLName(sDBName));
		}
		/// <summary>
		/// Creates an empty Jet database file through an ADOX catalog, then closes the catalog
		/// straight away.
		/// </summary>
		internal void CreateAccessDatabase(string sFileName) {
			Wasabi.Runtime.ADOXWrapper.Catalog oCatalog=null;

			oCatalog=GetADOXCatalog();
			oCatalog.Create("Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+sFileName);
			oCatalog.Close();
			oCatalog=null;
		}
		/// <summary>
		/// Deletes the file with the force flag set.
		/// </summary>
		internal void DeleteAccessDatabase(string sFileName) {
			Wasabi.Runtime.Scripting.FileSystem fso=null;

			fso=new Wasabi.Runtime.Scripting.FileSystem();
			fso.DeleteFile(sFileName,true);
		}
		/// <summary>
		/// Only a trial database is changed: the stored fTrialDB setting is written as false.
		/// </summary>
		internal void ConvertDBIfNecessary() {
			ObdaLor.DrataRa.CSetting oSetting=null;
			if (g_config.fTrialDB) {
				oSetting=new ObdaLor.DrataRa.CSetting();
				oSetting.Write("fTrialDB",SFromBool(false));
			}
		}
		internal void dbUpgrade_was() {
		}
		#endregion
		#region Progress Bars
		/// <summary>
		/// Draws a two-cell table whose widths split cPixStatusBarWidth by percentage. For example,
		/// 25 gives 50 blue pixels and 150 gray pixels. Values outside 0 to 100 are not clamped.
		/// </summary>
		internal void ShowProgressBar(double nPctComplete) {
			Response.Write("\r\n");
			Response.Write("		<table cellpadding=\"0\" cellspacing=\"0\">\r\n");
			Response.Write("		<tr height=\"");
			Response.Write(cPixStatusBarHeight);
			Response.Write("\">\r\n");
			Response.Write("			<td bgcolor=\"blue\" width=\"");
			Response.Write((nPctComplete/100)*cPixStatusBarWidth);
			Response.Write("\"></td>\r\n");
			Response.Write("			<td bgcolor=\"gray\" width=\"");
			Response.Write(((100-nPctComplete)/100)*cPixStatusBarWidth);
			Response.Write("\"></td>\r\n");
			Response.Write("		</tr>\r\n");
			Response.Write("		</table>\r\n");
			Response.Write("	");
		}
		/// <summary>
		/// Renders the copier state returned by GetDBCopyState. States 1, 4, 5, 6 and 7 add a
		/// refresh of default.asp with 5000, so the progress keeps updating. State 3 draws a full
		/// bar without a refresh. Any other state writes nothing.
		/// </summary>
		internal void ShowDBCopyStatus(ObdaLor.DrataRa.CDBCopier oDBCopier) {
			int nStatus=0;
			nStatus=oDBCopier.GetDBCopyState();
			if ((nStatus==1)) {
				Response.Write("<strong>");
				Response.Write(FB_DB_COPY_PROGRESS);
				Response.Write("<br /></strong>");
				// The percentage is converted to a whole number before the bar is drawn.
				ShowProgressBar(Wasabi.Runtime.Conversion.CLng(oDBCopier.GetPercentComplete()));
				// Only administrators see the table name and the last copied row.
				if (IsAdmin()) {
					Response.Write(FB_TABLE+": "+oDBCopier.GetSTableCurrent()+"<br />");
					Response.Write(FB_ROW+": "+oDBCopier.GetIxLastCopied()+"<br />");
				}
				AddJSRefreshPage("default.asp",5000);
				Response.Write("<br /><br />");
			}
			else if ((nStatus==4)) {
				Response.Write("<strong>");
				Response.Write(FB_DB_COPY_PROGRESS);
				Response.Write("<br /></strong>");
				if (IsAdmin()) {
					// When the current table name is empty, the initializing text is shown
					// instead.
					Response.Write(sIif(Wasabi.Runtime.Strings.Len(oDBCopier.GetSTableCurrent())==0,FB_MYSQL_EXPORT_INITIALIZING,oDBCopier.GetSTableCurrent())+"<br />");
				}
				AddJSRefreshPage("default.asp",5000);
				Response.Write("<br />");
			}
			else if ((nStatus==5)) {
				Response.Write("<strong>");
				Response.Write(FB_DB_COPY_PROGRESS);
				Response.Write("<br /></strong>");
				Response.Write(FB_COMPRESSING);
				Response.Write(": ");
				Response.Write(oDBCopier.Status());
				Response.Write("<br />");
				AddJSRefreshPage("default.asp",5000);
				Response.Write("<br />");
			}
			else if ((nStatus==6)) {
				Response.Write("<strong>");
				Response.Write(FB_DB_COPY_PROGRESS);
				Response.Write("<br /></strong>");
				Response.Write(FB_FTP_UPLOAD);
				Response.Write(": ");
				Response.Write(oDBCopier.Status());
				Response.Write("<br />");
				AddJSRefreshPage("default.asp",5000);
				Response.Write("<br />");
			}
			else if ((nStatus==7)) {
				Response.Write("<strong>");
				Response.Write(FB_DB_COPY_PROGRESS);
				Response.Write("<br /></strong>");
				Response.Write(FB_CLEANING_UP);
				Response.Write("<br />");
				AddJSRefreshPage("default.asp",5000);
				Response.Write("<br />");
			}
			else if ((nStatus==3)) {
				Response.Write("<strong>");
				Response.Write(FB_DB_COPY_PROGRESS);
				Response.Write("<br /></strong>");
				ShowProgressBar(100);
			}
		}
		/// <summary>
		/// Shows the success dialog. It contains a form that posts a new site address under
		/// preSetNewFBSite through ProtectedFormPre, and a link that posts preResumeFB.
		/// </summary>
		internal void ShowDBCopyCompleted(ObdaLor.DrataRa.CDBCopier oDBCopier) {
			DlgBegin(FB_DB_COPY_SUCCESS);
			DlgItemBegin("",null,null);
			DlgItemEnd();
			DlgItemBegin(FB_LINK_TO_NEW_SITE+":",null,null);
			Response.Write("\r\n");
			Response.Write("	<form>\r\n");
			Response.Write("		<input type=\"text\" size=\"50\" name=\"sForwardToFBSite\">\r\n");
			Response.Write("		");
			DlgInstructions(FB_NEW_LOCATION_PROMPT);
			Response.Write("\r\n");
			Response.Write("		<input type=\"submit\" name=\"OK\" value=\"");
			Response.Write(FB_OK);
			Response.Write("\" class=\"dlgButton\" />\r\n");
			Response.Write("		");
			Response.Write(ProtectedFormPre("preSetNewFBSite"));
			Response.Write("\r\n");
			Response.Write("	</form>\r\n");
			Response.Write("	");
			DlgItemEnd();
			DlgItemBegin(FB_RESUME+":",null,null);
			Response.Write(" ");
			Response.Write(InsertURL(FB_RESTORE_ACCESS,"default.asp?pre=preResumeFB"));
			Response.Write(" ");
			DlgItemEnd();
			DlgEnd();
		}
		/// <summary>
		/// The address goes through UnicodeClean for the visible text but is used as it is for the
		/// link target. Only DlgEnd is called, with no DlgBegin in this method.
		/// </summary>
		internal void ShowNewFBSite() {
			Response.Write("\r\n");
			Response.Write("	<br /><br />\r\n");
			Response.Write("	<strong>");
			Response.Write(InsertURL(Swap1(FB_MOVED_TO_NEW_URL,UnicodeClean(g_config.sForwardToFBSite)),g_config.sForwardToFBSite));
			Response.Write("</strong>\r\n");
			Response.Write("	<br /><br />\r\n");
			DlgEnd();
		}
		#endregion
		#region Localizations
		/// <summary>
		/// Localized strings printed by the pages above. Each one stays null until it is assigned.
		/// </summary>
		public string FB_CLEANING_UP;
		public string FB_COMPRESSING;
		public string FB_CONTACT_ADMIN_FOR_DB_UPGRADE;
		public string FB_CORRECT_DATABASE_1;
		public string FB_CORRECT_DATABASE_2;
		public string FB_CORRECT_DATABASE_3;
		public string FB_CORRECT_DATABASE_4;
		public string FB_CORRECT_DATABASE_5;
		public string FB_CORRECT_DATABASE_PHP;
		public string FB_CREATE_THE_DATABASE;
		public string FB_DATABASE_CHECK_COMPLETE;
		public string FB_DATABASE_NEEDS_UPGRADE;
		public string FB_DATABASE_NEW_PHP;
		public string FB_DATABASE_REQUIRES_UPGRADE;
		public string FB_DATABASE_UPGRADE_SUCCESSFUL;
		public string FB_DATABASE_VER_TOO_HIGH;
		public string FB_DB_COPY_PROGRESS;
		public string FB_DB_COPY_SUCCESS;
		public string FB_DB_UPGRADE_CORRECT_ERRORS;
		public string FB_DB_UPGRADE_ROLLED_BACK;
		public string FB_FTP_UPLOAD;
		public string FB_INVALID_DATABASE;
		public string FB_LINK_TO_NEW_SITE;
		public string FB_MOVED_TO_NEW_URL;
		public string FB_MUST_BE_ADMIN_TO_UPGRADE;
		public string FB_MYSQL_EXPORT_INITIALIZING;
		public string FB_NEW_LOCATION_PROMPT;
		public string FB_NO_DATABASE;
		public string FB_RESTORE_ACCESS;
		public string FB_RESUME;
		public string FB_ROW;
		public string FB_TABLE;
		public string FB_UPGRADE_THE_DATABASE;
		#endregion
    }
}
