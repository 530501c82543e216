/*
 * Serves a step-by-step diagnostics page. The entry method reads the connection string from a
 * registry key built from the site's physical folder, then takes a step number from the request.
 * It requires admin rights above step 1 and passes the step to SelectDiagnosticStep, whose boolean
 * result decides whether a Next link is offered. Each Raw test method renders one step as HTML
 * written straight to Response and returns whether that step passed. Most methods run each
 * statement in its own try block that records any exception into a local Error object, then check
 * its Number at fixed checkpoints, report through DiagnosticError and clear it before going on.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

using Wasabi.Runtime;
using Wasabi.Runtime.Scripting;
using Wasabi.Runtime.ADO;
using System.Web.SessionState;
using System.Web.SessionState;
using ObdaLor.DiffPatch;
using ObdaLor.Utilities;
using ObdaLor.Ferret;
using ObdaLor.Plugins;
using ObdaLor.Search;
using ObdaLor.HtmlParser;
namespace ObdaLor.DrataRa
{
	partial class __Global : GlobalBase
	{
		#region Field Declarations
		#endregion
		#pragma warning disable 109
		/// <summary>
		/// Handles diagnostics.asp: it checks that a connection string is configured, then resolves
		/// the requested step and writes that step's output followed by Previous and Next links.
		/// The response ends early when the connection string is missing, or when a non-admin asks
		/// for a step above 1.
		/// </summary>
		[Wasabi.Runtime.WebEntryPoint("diagnostics.asp")]
		internal void StartDiagnostics()
		{
			// Every guarded statement below loads its exception into this object instead of
			// stopping the page, and the Number checks read it back later.
			Error errDiagnostics = new Error();
			string strRegKeyPrefix = null;
			string strRegServer = null;
			
			// ixStepCur is the step to show; ixStepMax is filled in by SelectDiagnosticStep
			// through its ref argument and limits how far the Next link can go.
			int ixStepCur = 0;
			int ixStepMax = 0;
			bool fPassOnAll = false;
			
			StartPreHeader();
			errDiagnostics.Resume = true;
			System.Exception ex;
			// The key is specific to this site's physical folder: for a folder of C:\web\app it
			// becomes RegistryKeyPrefix() + "C:/web/app\", so only the final backslash separates
			// the key from the value name.
			try {
				// get current directory for registry key
				strRegKeyPrefix = RegistryKeyPrefix() + Strings.Replace(this.Server.MapPath("."), "\\", "/") + "\\";
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			// If building the prefix failed, strRegKeyPrefix stays null and this read is still
			// attempted; either failure leaves a nonzero Number for the check below.
			try {
				// read from that registry
				strRegServer = ObdaLor.Utilities.Registry.RegRead(strRegKeyPrefix, "sConnectionString");
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			// The page gives up when either step above recorded an error or the value read back is
			// empty. Both articles are shown so the user can follow whichever matches their
			// server.
			try {
				// if can't get connection string, not much that we can do
				if (errDiagnostics.Number != 0 ||Strings.Len(strRegServer) == 0) {
					try {
						DiagnosticError("Could not read the sConnectionString from the registry key: <br />" + strRegKeyPrefix + "sConnectionString", "http://kb.example/dratara/KB/errors/InvalidRoot.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						// provide multiple references for error on machines that might be different.
						DiagnosticError("If you are running 2003, see the following kb article.", "http://kb.example/DrataRa/KB/setup/DrataRaAcct/RightAccountXP2003Leg.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						// need to die here to avoid generating errors
						this.Response.End();
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			try {
				if (errDiagnostics.Number != 0) {
					try {
						DiagnosticError("A problem happened while processing the usual DrataRa include files: " + errDiagnostics.Description, "");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						errDiagnostics.Clear();
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			// The page markup starts only after the registry checks, so any early error messages
			// above are written before the opening html tag.
			try {
				Response.Write("<html>");
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			try {
				// The stylesheet is pulled from styles.asp with a diagnostic query, and the inline
				// body rule forces a white background and black text; the mainArea div opened here
				// is closed by the final write.
				Response.Write("<style type=\"text/css\">\r\n\t\t\t@import url(styles.asp?diagnostic);\r\n\t\t\tbody { \t\r\n\t\t\t\tbackground-color:\twhite;\r\n\t\t\t\tcolor:\t\t\t\tblack;\r\n\t\t\t}\r\n\t\t</style>\r\n\t\t<div id=\"mainArea\">\r\n\t\t");
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			// Reports a failure recorded since the last clear, which at this point can only come
			// from the two writes above.
			try {
				if (errDiagnostics.Number != 0) {
					try {
						DiagnosticError("A problem happened while connecting to the database or logging in: " + errDiagnostics.Description, "");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						errDiagnostics.Clear();
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			// From here statements run unguarded, so exceptions propagate normally; the error
			// state is reset first so nothing recorded above carries into the step logic.
			errDiagnostics.Resume = false;
			errDiagnostics.Clear();
			// Determine which step we should be on.
			//
			ixStepCur = -2;
			// we're going to use the step name to tell us which step to load.
			if (0 < Strings.Len(Request["sStep"])) {
				// A named step wins over a numeric one, and IxStepFromSStep maps the name to its
				// index. When neither sStep, ixStep nor a bare number is present, ixStepCur stays
				// at -2.
				ixStepCur = IxStepFromSStep(Request["sStep"]);
			}
			else {
				if (Information.IsNumeric(IntRequest("ixStep")) && 0 < Strings.Len(Request["ixStep"])) {
					// ixStep is used only when it is numeric and also present in the raw request,
					// so an empty ixStep falls through to the query-string check.
					ixStepCur = IntRequest("ixStep");
				}
				else {
					// this must be from an old diagnostics link, let's try to salvage it.
					if (Information.IsNumeric(Request.QueryString) && 0 < Strings.Len(Request.QueryString)) {
						// For example, diagnostics.asp?3 has the query string 3, which is numeric,
						// so step 3 is shown; any non-numeric query string leaves the step at -2.
						ixStepCur = Wasabi.Runtime.Conversion.CLng(Request.QueryString);
					}
				}
			}
			// Steps 1 and below, including the default -2, are open to anyone. A non-admin asking
			// for step 2 or higher gets the logon hint and the response ends.
			if ((ixStepCur > 1 && !IsAdmin())) {
				Info("<b>You must login as an admin to continue with diagnostics.</b> <a href=\"default.asp?pre=preLogOff&amp;pg=pgLogon\" target='_blank'>Click here</a> to logoff, login as an admin, and then hit refresh on this page.");
				Response.End();
			}
			// Display diagnostic step number
			//
			if (ixStepCur > 0) {
				// Only positive steps get a number heading, so step 0 and the negative steps show
				// none.
				Response.Write("STEP " + ixStepCur + "<br />");
			}
			
			// SelectDiagnosticStep runs the chosen step, sets ixStepMax through the ref argument
			// and returns whether the step passed; that result decides whether the Next link is
			// shown.
			fPassOnAll = SelectDiagnosticStep(ixStepCur, ref ixStepMax);
			
			
			// Write next/previous step links
			Response.Write("<p>");
			// The Previous link appears for step 0 and above and points at ixStepCur - 1, so from
			// step 0 it leads to -1, where no Previous link is drawn.
			if (ixStepCur > -1) {
				Response.Write("<a href=\"diagnostics.asp?ixStep=");
				Response.Write(ixStepCur - 1);
				Response.Write("\"><< Previous Test</a>&nbsp;&nbsp;");
			}
			// Below the last step, Next is offered only when the current step passed; otherwise
			// the user is told to fix it first. At ixStepMax the final-step notice is shown, and a
			// step beyond ixStepMax gets neither.
			if (ixStepCur < ixStepMax) {
				if (fPassOnAll) {
					Response.Write("&nbsp;<a href=\"diagnostics.asp?ixStep=");
					Response.Write(ixStepCur + 1);
					Response.Write("\">Next Test >></a>");
				}
				else {
					DiagnosticError("You must fix this problem before you can continue with the diagnostics.");
				}
			}
			else {
				if (ixStepCur == ixStepMax) {
					Info("This is the final test.");
				}
			}
			
			// Closes the mainArea div and the html element opened before the step ran.
			Response.Write("</p>\r\n\r\n\t</div>\r\n\t</html>");
		}
		#pragma warning restore 109
		#pragma warning disable 109
		/// <summary>
		/// Writes an explanatory header and a two-column table of the browser's cookies, followed
		/// by the entries of DbSession(). It always returns true, because ret is set once and never
		/// changed, so this step never blocks the Next link.
		/// </summary>
		[CodeGenerator("DiagnosticStepGenerator", -10)]
[UseAlias]
internal bool RawTestCookies()
		{
			string nam = null;
			string ck = null;
			IEnumerator enCookies = null;
			HttpCookie cookie = null;
			IEnumerator enKeys = null;
			string key = null;
			IEnumerator enSession = null;
			bool ret = false;
			
			ret = true;
			Response.Write("\r\n\t<p>This is the DrataRa diagnostics page.  In order to complete the diagnostics, you should be logged on\r\n\tto your DrataRa installation as an administrator.  If you cannot log in, then you may continue and we will hopefully\r\n\tfind the problem preventing you from logging on.</p>\r\n\t\r\n\t<h2>Reading Browser Cookies</h2>\r\n\t<p>Cookies are necessary in order to log in to DrataRa.  The important ones that you should see below are\r\n\t<b>DBID</b> and <b>fbToken</b>.  The DBID cookie must match the ID stored in the ID table in your database. \r\n\t(Therefore if you are logged on to another DrataRa installation and then switch databases, this cookie will \r\n\tno longer work and you will need to log out first to clear the cookie.) The fbToken value is a unique key \r\n\tthat keeps you logged on.  \r\n\t</p>\r\n\t<p>If you don't see any cookies: check your browser settings, or if you use a proxy, check your proxy settings.  \r\n\tIf you have any firewall/internet blocking security software installed, it may be interfering with cookies, so try \r\n\ttemporarily disabling it to see if you can then log in.</p>\r\n\t<p>If you checked the \"remember me\" box when you last logged on, the cookies will show under <b>Cookies</b>. These are stored on \r\n\tyour hard drive even after you close your browser. If you did not check this box, the cookies will show under <b>Session Data</b>. \r\n\tThese are not stored on your hard drive and will disappear when you close your browser.</p>\r\n\t\r\n\t<p><b>These are your current cookies:</b></p>\r\n\t<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">\r\n\t<tr><td colspan=\"2\"><b>Cookies</b></td></tr>\r\n\t");
			enCookies = Request.Cookies.GetEnumerator();
			while (enCookies.MoveNext()) {
				nam = (string) enCookies.Current;
				cookie = Request.Cookies.Get(nam);
				// A cookie holding name=value pairs has HasKeys set and gets one row per sub-key:
				// a cookie prefs holding a=1&b=2 yields the rows "prefs | a : 1" and "prefs | b :
				// 2". A plain cookie gets one row with its URL-decoded value.
				if ((cookie.HasKeys)) {
					enKeys = cookie.Values.AllKeys.GetEnumerator();
					while (enKeys.MoveNext()) {
						ck = (string) enKeys.Current;
						Response.Write("<tr><td>");
						// Every cookie name and value passes through UnicodeClean before it
						// reaches the page, since these strings come straight from the request.
						Response.Write(UnicodeClean(cookie.Name));
						Response.Write("</td><td>");
						Response.Write(UnicodeClean(ck + " : " + cookie.Values[ck]));
						Response.Write("</td></tr>");
					}
				}
				else {
					Response.Write("<tr><td>");
					Response.Write(UnicodeClean(cookie.Name));
					Response.Write("</td><td>");
					Response.Write(UnicodeClean(HttpUtility.UrlDecode(cookie.Value)));
					Response.Write("</td></tr>");
				}
			}
			Response.Write("<tr><td colspan=\"2\"><b>Session Data</b></td></tr>");
			// Session rows come from DbSession(), not from the framework session; each value is
			// turned into a string with CStr before cleaning.
			enSession = DbSession().Keys.GetEnumerator();
			while (enSession.MoveNext()) {
				key = (string) enSession.Current;
				Response.Write("<tr><td>");
				Response.Write(UnicodeClean(key));
				Response.Write("</td><td>");
				Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(DbSession()[key])));
				Response.Write("</td></tr>");
			}
			Response.Write("\r\n\t</table>\r\n\t");
			return ret;
		}
		#pragma warning restore 109
		#pragma warning disable 109
		/// <summary>
		/// Passes only when IsNormalUser() is true. Otherwise it compares the DBID cookie with the
		/// id in the ID table, to tell a cookie from another database apart from simply not being
		/// logged on.
		/// </summary>
		[UseAlias]
[CodeGenerator("DiagnosticStepGenerator", -10)]
internal bool RawTestLogin()
		{
			CCmd cmd = null;
			bool fLoggedIn = false;
			Response.Write("\r\n\t<h2>Testing Your Login Cookies</h2>\r\n\t<p>DrataRa is checking to see if you are currently logged on.  If your DBID cookie doesn't match the ID stored in this database, you should\r\n\tsee an error message below.  If you have tried logging on unsuccessfully, delete your cookies and try again. Make sure your browser\r\n\tis set to allow cookies. For more information on changing your cookie settings, see \r\n\t<a href=\"http://kb.example/DrataRa/KB/trouble/StayLogged.html\">this article</a>.\r\n\t\r\n\t<!-- \r\n\t\tthis does not seem to be related - the current test only checks cookies, and the cookie test can succeed even if there\r\n\t\tare no licenses and even if the license table schema is all wrong \r\n\t\r\n\t\tTO DO: put this somewhere else? \r\n\t\r\n\t\t<p>If changing your cookie settings does not help, make sure that your licenses are installed correctly.  Check the Licenses table \r\n\t\tin your database.  Try deleting all the rows and then reinstalling your licenses.</p>\r\n\t\t</p>\r\n\t-->\r\n\r\n\t");
			fLoggedIn = false;
			if (IsNormalUser()) {
				Info("<b>You are logged on as:</b> " + NoBreakString(UnicodeClean(GetFullName())));
				fLoggedIn = true;
			}
			else {
				// The command is executed twice below, once for the comparison and once for the
				// message, each time with an empty string as the ExecuteScalarDef fallback.
				cmd = GetCmd("SELECT id FROM ID");
				// A mismatch needs a non-empty DBID cookie. With DBID abc and a stored id of xyz,
				// the error shows both values HTML-encoded; with no DBID cookie, or one equal to
				// the id, the plain not-logged-on hint is shown instead.
				if (Strings.Len(Wasabi.Runtime.Conversion.CStr(GetRequestCookie("DBID"))) > 0 && Wasabi.Runtime.Conversion.CStr(GetRequestCookie("DBID")) != Wasabi.Runtime.Conversion.CStr(cmd.ExecuteScalarDef(""))) {
					DiagnosticError("You are not logged on.  The database (ID: " + HttpUtility.HtmlEncode(Wasabi.Runtime.Conversion.CStr(cmd.ExecuteScalarDef(""))) + ") you are trying to log on to does not match your cookies (ID: " + HttpUtility.HtmlEncode(Wasabi.Runtime.Conversion.CStr(GetRequestCookie("DBID"))) + "). <A href=\"default.asp?pre=preLogOff\">Click here</a> to clear your login cookies and try logging on again.");
				}
				else {
					Info("<b>You are not logged on.</b> Try to <a href=\"default.asp?pg=pgLogon\" target='_blank'>log on here</a> and then hit refresh on this page.");
				}
			}
			return fLoggedIn;
		}
		#pragma warning restore 109
		#pragma warning disable 109
		/// <summary>
		/// Checks write access by creating deleteme.tmp in the temporary upload folder, creating
		/// the folder first if needed, then deleting the file again. The step passes only if the
		/// file exists after it has been written and closed.
		/// </summary>
		[UseAlias]
[CodeGenerator("DiagnosticStepGenerator", -10)]
internal bool RawTestFileWrite()
		{
			Error errDiagnostics = new Error();
			FileSystem fso = null;
			string strTemp = null;
			TextStream ft = null;
			
			bool fPassOnAll = false;
			Response.Write("\r\n\t<h2>Testing File System Permissions</h2>\r\n\t<p>\r\n\tThe DrataRa application takes actions through your web server using the credentials of a system user account \r\n\tthat you specify (<a href=\"http://kb.example/DrataRa/KB/howto/DetermineUser.html\">click here</a> to \r\n\tfind out what user account this is). This user account is commonly referred to as \"the DrataRa user\". \r\n\tDrataRa is now checking to see if this account has permission to create files in \r\n\tDrataRa folders.  These permissions are necessary in order for case attachments to work.  \r\n\t</p>\r\n\t");
			fPassOnAll = false;
			Info("<b>Now checking to see if we have file write permissions...</b> If this page stops here, see the following article.", "http://kb.example/DrataRa/KB/trouble/Browserhangs.html");
			// From here every statement sits in its own try, so a failure is recorded into
			// errDiagnostics and the next statement still runs; the checkpoints compare Number
			// with 0.
			errDiagnostics.Resume = true;
			System.Exception ex;
			try {
				fso = new FileSystem();
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			try {
				if (errDiagnostics.Number != 0) {
					try {
						DiagnosticError("Could not create FileSystemObject class.", "http://kb.example/dratara/KB/errors/CreateObject.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						errDiagnostics.Clear();
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			try {
				// GetTempUploadDirectory() is called for both the check and the create, and again
				// below for the file path, so all three use the same folder.
				if (!(fso.FolderExists(GetTempUploadDirectory()))) {
					try {
						fso.CreateFolder(GetTempUploadDirectory());
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			try {
				// On Windows the file path keeps the backslash. The Unix branch below rewrites
				// every backslash, including any inside the folder path, to a slash.
				strTemp = GetTempUploadDirectory() + "\\deleteme.tmp";
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			try {
				if (Information.IsRunningUnix()) {
					try {
						strTemp = Strings.Replace(strTemp, "\\", "/");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			// A leftover file from an earlier run is removed first, so the existence check after
			// writing reflects this write alone.
			try {
				// clean the attachment before doing our test
				if (fso.FileExists(strTemp)) {
					try {
						fso.DeleteFile(strTemp);
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			// This checkpoint reports any failure since the previous clear, which covers the
			// folder creation and path steps as well as the delete.
			try {
				if (errDiagnostics.Number != 0) {
					try {
						DiagnosticError("Test file (" + strTemp + ") already existed.  Error trying to delete it.", "http://kb.example/dratara/KB/howto/SetPermissions.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						errDiagnostics.Clear();
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			// write to disk
			try {
				// If opening fails, ft stays null, so the Close below also fails and its exception
				// is recorded into errDiagnostics.
				ft =  fso.OpenTextFile(strTemp, 2, true);
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			try {
				if (errDiagnostics.Number != 0) {
					try {
						DiagnosticError("Error trying to create the test file '" + strTemp + "'.", "http://kb.example/dratara/KB/howto/SetPermissions.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						errDiagnostics.Clear();
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			try {
				ft.Close();
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			// check to see if success
			try {
				// Success is judged only by whether the file is present, and the file is removed
				// at once so the folder is left as it was found.
				if (fso.FileExists(strTemp)) {
					try {
						Info("<b>File write permissions test succeeded.</b>");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						fPassOnAll = true;
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						// cleanup right away.
						fso.DeleteFile(strTemp);
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			// Resume is switched off and the state is cleared before returning, so no recorded
			// failure survives past this method.
			errDiagnostics.Resume = false;
			errDiagnostics.Clear();
			return fPassOnAll;
		}
		#pragma warning restore 109
		#pragma warning disable 109
		/// <summary>
		/// Writes TestKey = TestValue under the same per-folder key that holds sConnectionString,
		/// then reads it back. The step passes only when the write raised nothing and the value
		/// read equals TestValue. The value is left in place, so it later appears in the registry
		/// listing of RawTestRegistryInfo.
		/// </summary>
		[UseAlias]
[CodeGenerator("DiagnosticStepGenerator", -10)]
internal bool RawTestRegistryWrite()
		{
			Error errDiagnostics = new Error();
			string strRegKeyPrefix = null;
			bool fRegInitOK = false;
			string strGetRegValueTest = null;
			bool fPassOnAll = false;
			Response.Write("\r\n\t<h2>Testing Registry Permissions</h2>\r\n\t<p>\r\n\t\tDrataRa is checking to see if the user account used by DrataRa in ");
			// Names the web server by platform: IIS on Windows, Apache otherwise.
			Response.Write((Information.IsRunningWindows()? "IIS" : "Apache"));
			Response.Write(" \r\n\t\t(<a href=\"http://kb.example/DrataRa/KB/howto/DetermineUser.html\">click here</a> to find out what the DrataRa user is)\r\n\t\thas permissions to write to the registry.\r\n\t</p>\r\n\t");
			fPassOnAll = false;
			Info("<b>Checking to see if we have registry permissions...</b>  If this page stops here, see the following article.", "http://kb.example/DrataRa/KB/trouble/Browserhangs.html");
			errDiagnostics.Resume = true;
			System.Exception ex;
			try {
				// Built the same way as in StartDiagnostics, so the test writes into the key the
				// connection string is read from.
				strRegKeyPrefix = RegistryKeyPrefix() + Strings.Replace(this.Server.MapPath("."), "\\", "/") + "\\";
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			try {
				// fRegInitOK starts true and is set to false only when the write checkpoint below
				// sees an error, so a failed write fails the step even if a later read returns a
				// value.
				fRegInitOK = true;
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			try {
				ObdaLor.Utilities.Registry.RegWrite(strRegKeyPrefix, "TestKey", "TestValue");
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			try {
				// The error is cleared inside this branch so the read checkpoint below reports
				// only read failures.
				if (errDiagnostics.Number != 0) {
					try {
						DiagnosticError("Could not write a value to the registry key: <br />" + strRegKeyPrefix + "TestKey", "http://kb.example/dratara/KB/errors/InvalidRoot.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						// provide another ref here for 2003 problems
						DiagnosticError("If you are running 2003, see the following kb article.", "http://kb.example/DrataRa/KB/setup/DrataRaAcct/RightAccount2003.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						errDiagnostics.Clear();
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						fRegInitOK = false;
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			try {
				// A failed read leaves strGetRegValueTest null, which can never equal TestValue.
				strGetRegValueTest = ObdaLor.Utilities.Registry.RegRead(strRegKeyPrefix, "TestKey");
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.LoadFromException(ex);
			}
			try {
				if (errDiagnostics.Number != 0) {
					try {
						DiagnosticError("Could not read a testkey from the registry key: <br />" + strRegKeyPrefix + "TestKey", "http://kb.example/dratara/KB/errors/InvalidRoot.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						// provide another ref here for 2003 problems
						DiagnosticError("If you are running 2003, see the following kb article.", "http://kb.example/DrataRa/KB/setup/DrataRaAcct/RightAccount2003.html");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						errDiagnostics.Clear();
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			try {
				// Both conditions are needed: the read must return exactly TestValue under an
				// ordinal string comparison, and the write must not have failed.
				if (strGetRegValueTest == "TestValue" && fRegInitOK) {
					try {
						Info("<b>Registry permission test succeeded</b>");
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
					try {
						fPassOnAll = true;
					}
					catch (System.Exception _ex) {
						ex = _ex;
						errDiagnostics.LoadFromException(ex);
					}
				}
			}
			catch (System.Exception _ex) {
				ex = _ex;
				errDiagnostics.Resume = true;
				if (errDiagnostics.Resume)
					errDiagnostics.LoadFromException(ex);
				else
					throw;
			}
			errDiagnostics.Resume = false;
			errDiagnostics.Clear();
			return fPassOnAll;
		}
		#pragma warning restore 109
		#pragma warning disable 109
		/// <summary>
		/// For an admin, lists every value under the per-folder registry key and every row of the
		/// Setting table; for anyone else, the step fails. Listing errors do not affect the result,
		/// so an admin always passes.
		/// </summary>
		[UseAlias]
[CodeGenerator("DiagnosticStepGenerator", -10)]
internal bool RawTestRegistryInfo()
		{
			Error errDiagnostics = new Error();
			string strRegKeyPrefix = null;
			string[] saRegKey = null;
			int iCount = 0;
			int iLBoundKeys = 0;
			int iUBoundKeys = 0;
			int iStepKeys = 0;
			CCmd cmd = null;
			RecordSet rs = null;
			bool fPassOnAll = false;
			Response.Write("\r\n\t<h2>Registry Information</h2>\r\n\t<p>DrataRa will now show you the contents of the registry keys and the settings table that it has info for.  The important things here are:</p>\r\n\t<p>For Mail Troubles: Check the sSMTPServer, sSMTPUser, and sSMTPPassword.  If they look OK, \r\n\t<a href=\"http://kb.example/DrataRa/KB/trouble/NotificationProblems.html\">see this article.</a></p>\r\n\t<p>For Database Troubles: Check the sConnectionString URL. If it looks OK,\r\n\t<a href=\"http://kb.example/DrataRa/KB/indexWindows.html#dbsetup\">see these articles.</a></p>\r\n\t<p>If Mail isn't being pulled into DrataRa or mail isn't being sent:  Check to make sure the DrataRa\r\n\tMaintenance server is running, and look at sURL.  That is the URL (add on to the end \"/heartbeat.asp\")\r\n\tthat the maintenance server hits to run all those tasks.  \r\n\tYou can run in in a browser yourself to see if there are any problems. Can you reach it?</p>\r\n\t");
			errDiagnostics.Resume = false;
			errDiagnostics.Clear();
			fPassOnAll = true;
			// The whole listing is limited to admins because it shows configuration values such as
			// the SMTP user and password named in the header text.
			if (IsAdmin()) {
				Response.Write("\r\n\t\t<table border=\"1\">\r\n\t\t<tr><td colspan=\"2\"><b>Data in Registry</b></td></tr>\r\n\t\t");
				strRegKeyPrefix = RegistryKeyPrefix() + Strings.Replace(this.Server.MapPath("."), "\\", "/") + "\\";
				// Value names are enumerated first and each one is read back individually; names
				// are written as they are, while values go through UnicodeClean.
				saRegKey = ObdaLor.Utilities.Registry.RegEnumValue(strRegKeyPrefix);
				iLBoundKeys = Information.LBound(saRegKey);
				iUBoundKeys = Information.UBound(saRegKey);
				iStepKeys = 1;
				// Runs from LBound to UBound inclusive in steps of one, so an array with bounds 0
				// and 4 gives five rows.
				for (iCount = iLBoundKeys; iCount <= iUBoundKeys; iCount += iStepKeys) {
					Response.Write("<tr><td>");
					Response.Write(saRegKey[iCount]);
					Response.Write("</td><td>");
					Response.Write(UnicodeClean(ObdaLor.Utilities.Registry.RegRead(strRegKeyPrefix, saRegKey[iCount])));
					Response.Write("</td></tr>");
				}
				Response.Write("\r\n\t\t\r\n\t\t<tr><td colspan=\"2\"><b>Data in Database</b></td></tr>\r\n\t\t");
				// Only the database part runs in guarded mode. If GetCmd or Execute fails, rs
				// stays null, the EOF test throws into the outer catch and the table gets no
				// database rows, but it is still closed below.
				errDiagnostics.Resume = true;
				System.Exception ex;
				try {
					cmd = GetCmd("SELECT * FROM Setting");
				}
				catch (System.Exception _ex) {
					ex = _ex;
					errDiagnostics.LoadFromException(ex);
				}
				try {
					rs = cmd.Execute();
				}
				catch (System.Exception _ex) {
					ex = _ex;
					errDiagnostics.LoadFromException(ex);
				}
				try {
					while (!(rs.EOF)) {
						try {
							Response.Write("<tr><td>");
						}
						catch (System.Exception _ex) {
							ex = _ex;
							errDiagnostics.LoadFromException(ex);
						}
						try {
							// Each row shows the sKey and sValue columns, each converted with CStr
							// and passed through UnicodeClean.
							Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(rs["sKey"].Value)));
						}
						catch (System.Exception _ex) {
							ex = _ex;
							errDiagnostics.LoadFromException(ex);
						}
						try {
							Response.Write("</td><td>");
						}
						catch (System.Exception _ex) {
							ex = _ex;
							errDiagnostics.LoadFromException(ex);
						}
						try {
							Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(rs["sValue"].Value)));
						}
						catch (System.Exception _ex) {
							ex = _ex;
							errDiagnostics.LoadFromException(ex);
						}
						try {
							Response.Write("</td></tr>");
						}
						catch (System.Exception _ex) {
							ex = _ex;
							errDiagnostics.LoadFromException(ex);
						}
						try {
							rs.MoveNext();
						}
						catch (System.Exception _ex) {
							ex = _ex;
							errDiagnostics.LoadFromException(ex);
						}
					}
				}
				catch (System.Exception _ex) {
					ex = _ex;
					errDiagnostics.Resume = true;
					if (errDiagnostics.Resume)
						errDiagnostics.LoadFromException(ex);
					else
						throw;
				}
				// Recorded database errors are discarded without being reported, and Resume is
				// switched off again before the table is closed.
				errDiagnostics.Resume = false;
				errDiagnostics.Clear();
				Response.Write("\r\n\t\t</table>\r\n\t\t");
			}
			else {
				// A non-admin gets the error and a failing result, which keeps the entry page from
				// offering the Next link.
				DiagnosticError("You must be logged on as an administrator for this test.");
				fPassOnAll = false;
			}
			return fPassOnAll;
		}
		#pragma warning restore 109
	}

	

}
