/*
 * Runs a series of admin diagnostic steps and writes each one's results as HTML into Response. The
 * steps cover a read-back and trial write of the Licenses table, the progress of the
 * ixBugEventLatest backfill, Bug rows whose foreign keys point nowhere, a test mail, a login to
 * each configured mailbox, a switch for No Plugins Mode, and a fetch of the heartbeat URL. Each
 * step writes a heading and some explanatory text, runs its check, and reports through Info,
 * DiagnosticError or direct writes. The steps share the g_config settings object and the current
 * request, and each returns a bool that tells whether the step passed.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web;
    using System.Xml;
    using System.Data.Common;
    using Wasabi.Runtime;
    using ObdaLor.DrataRa;
    
    
    internal partial class __Global : Wasabi.Runtime.GlobalBase {
        
        /// <summary>
        /// Name of the request field that RawTestPlugins reads the action token from before it
        /// changes plugin mode.
        /// </summary>
        [Wasabi.Runtime.ExecuteAnywhereAttribute()]
        public const string ACTION_TOKEN_NAME = "sActionToken";
        
        /// <summary>
        /// Set by RawTestPlugins to FB_SECURITY_RESUBMIT_MANUAL just before
        /// ShowFailedActionTokenCheck is called, when the plugin-mode token check fails.
        /// </summary>
        public string errToken;
        
        /// <summary>
        /// Value that RawTestPlugins copies into errToken when the action token check fails.
        /// </summary>
        public string FB_SECURITY_RESUBMIT_MANUAL;
        
        /// <summary>
        /// Lists every Licenses row, then tests write access by inserting marker rows, counting
        /// them and deleting them. Only a non-admin caller gets a false result; a failed insert is
        /// reported but still returns true.
        /// </summary>
        [Wasabi.Runtime.UseAliasAttribute()]
        [Wasabi.Runtime.CodeGeneratorAttribute("DiagnosticStepGenerator", -10)]
        internal bool RawTestLicenseInfo() {
            // Error holder used in resume mode, so that exceptions from building or running the
            // trial insert are recorded and the count check still runs.
            Wasabi.Runtime.Error diagnosticError = new Wasabi.Runtime.Error();
            ObdaLor.DrataRa.CCmd cmd = null;
            Wasabi.Runtime.ADO.RecordSet rs = null;
            bool Return = false;
            Response.Write((@"
		<h2>License Information</h2>
		<p>If there are entries in the table that have the wrong machine name, or the wrong order number, you can 
		<a href=""default.asp?" + EncodedProtectedUrlPre("preDeleteLicenses") + @""">delete all of the licenses</a>
		from your database and reinstall them.  There is a chance that you will need to contact 
		ObdaLor Software (if you've installed licenses more than a few times)
		in order to do so because your license allotment may have been used up.
		It isn't a problem to have the allotment reset, but we can usually only do it 
		during normal business hours M-F New York Time.</p>
	"));
            // Starts from a cleared error state, and sets the result to true before the admin
            // check, so that only the non-admin branch can turn it false.
            diagnosticError.Resume = false;
            diagnosticError.Clear();
            Return = true;
            if (IsAdmin()) {
                cmd = GetCmd("SELECT * FROM Licenses", "");
                rs = cmd.Execute();
                Response.Write(@"
		<table border=""1"">
		<tr><td colspan=""3""><b>Data in Licenses Table</b> [<a target=""_blank"" href=""https://shop.obdalor.com/DrataRa/default.asp?sCategory=DRATARA"">Add More Licenses</a>]</td></tr>
		<tr><td>ixLicense</td><td>License</td><td>Signature</td></tr>
		");
                // Writes one table row per license. The signature bytes are turned into hex and
                // cut to the first 128 characters by the 1-based Mid. For example, a 100-byte
                // signature gives 200 hex characters, of which only the first 128 (64 bytes) are
                // shown.
                for (; !(rs.EOF); ) {
                    Response.Write("<tr><td>");
                    Response.Write(((System.Int32)(rs["ixLicense"].Value)));
                    Response.Write("</td><td>");
                    Response.Write(((System.String)(rs["sLicense"].Value)));
                    Response.Write("</td><td>");
                    Response.Write(Strings.Mid(HexFromBytes(((System.Byte[])(rs["sSignature"].ValueOrNull))), 1, 128));
                    Response.Write("</td></tr>");
                    rs.MoveNext();
                }
                Response.Write(@"</table>
		
		<h2>Testing whether we can insert a row into the Licenses table.</h2>
		");
                // Exceptions from either GetCmd or ExecuteNonQuery are collected into
                // diagnosticError rather than thrown. Success is then decided only by the
                // follow-up count query.
                diagnosticError.Resume = true;
                try {
                    cmd = GetCmd("INSERT INTO Licenses  (sLicense, sSignature, sLicense2, sSignature2, sLicense3, sSignature3)  values(\'testsig\', 0x123456890123456789123456890123456789123456890123456789,\'testsig\', 0x123456890123456789123456890123456789123456890123456789,\'testsig\', 0x123456890123456789123456890123456789123456890123456789 )", "");
                }
                catch (System.Exception e) {
                    diagnosticError.LoadFromException(e);
                }
                try {
                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception e) {
                    diagnosticError.LoadFromException(e);
                }
                // Turns resume off and discards any recorded insert error. The error itself is
                // never shown, because the count below stands in for it.
                diagnosticError.Resume = false;
                diagnosticError.Clear();
                cmd = GetCmd("SELECT COUNT(*) FROM Licenses WHERE sLicense = \'testsig\'", "");
                // ExecuteScalarInt32 falls back to 0 here. Any count above zero counts as success,
                // so marker rows left behind by an earlier run would also pass.
                if ((Conversion.CLng(cmd.ExecuteScalarInt32(((System.Nullable<System.Int32>)(0)))) > 0)) {
                    Info("License insert successful.", "");
                }
                else {
                    DiagnosticError("License insert failed.", "http://www.obdalor.com/DrataRa/KB/trouble/InstallLicenses.html");
                }
                // Runs whatever the outcome, removing every row whose sLicense is the marker
                // value, not only the rows this run inserted.
                cmd = GetCmd("DELETE FROM Licenses WHERE sLicense = \'testsig\'", "");
                cmd.ExecuteNonQuery();
            }
            else {
                DiagnosticError("You must be logged on as an administrator for this test.", "");
                Return = false;
            }
            return Return;
        }
        
        /// <summary>
        /// Reports the state of the ixBugEventLatest backfill that is tracked by two counters in
        /// g_config. It can also restart the backfill when asked through the request, and it always
        /// returns true.
        /// </summary>
        [Wasabi.Runtime.UseAliasAttribute()]
        [Wasabi.Runtime.CodeGeneratorAttribute("DiagnosticStepGenerator", -10)]
        internal bool RawTestBackfills(int ixStep) {
            ObdaLor.DrataRa.CCmd cmd = null;
            Wasabi.Runtime.ADO.RecordSet rs = null;
            bool Return = false;
            Response.Write("<p>DrataRa is testing whether some areas of the DrataRa database are consistent and up to date.</p>" +
                    "");
            // A restart is requested by the link written below (fResetBugEvent=1). It sets the
            // start counter to 1 and the stop counter to the highest ixBug, then commits, so the
            // backfill runs again over every case.
            if ((IntRequest("fResetBugEvent", ((System.Nullable<System.Int32>)(null))) == 1)) {
                Response.Write("<p style=\"color:red\">DrataRa will now reset ixBugEventLatest values in your db.</p>" +
                        "");
                g_config.ixBugEventLatestBackfill = 1;
                cmd = GetCmd("SELECT MAX(ixBug) FROM Bug", "");
                g_config.ixBugEventLatestBackfillStop = cmd.ExecuteScalarInt32(((System.Nullable<System.Int32>)(null)));
                g_config.Commit();
            }
            Response.Write("<p>Looking at ixBugEventLatest backfill...</p>" +
                    "");
            // The backfill counts as in progress while start is below stop. For example, start
            // 1200 and stop 5000 prints "(1200 / 5000)", and the consistency query is skipped.
            if ((Conversion.CLng(g_config.ixBugEventLatestBackfill) < Conversion.CLng(g_config.ixBugEventLatestBackfillStop))) {
                Response.Write((@"<p>ixBugEventLatest backfill is in progress (" + UnicodeClean(Conversion.CStr(g_config.ixBugEventLatestBackfill))) + (" / " + UnicodeClean(Conversion.CStr(g_config.ixBugEventLatestBackfillStop))) + @").</p>");
            }
            else {
                // Returns one row for each ixBugEventLatest value that is shared by more than one
                // case. COUNT(column) skips NULLs, so the group of cases with NULL has a count of
                // 0 and also shows up. Any returned row means the backfill left gaps.
                cmd = GetCmd("SELECT COUNT(ixBugEventLatest) as theCount FROM Bug GROUP BY ixBugEventLatest HAVING COUNT(ixBugEventLatest) <> 1", "");
                rs = cmd.Execute();
                if (!(rs.EOF)) {
                    // The link goes back to this same step with fResetBugEvent=1, which triggers
                    // the reset branch above on the next request.
                    Response.Write((@"<p>It appears some of your cases haven't had their ixBugEventLatest set correctly. This can cause problems such as cases not showing in list view,
			or cases not appearing in search when they should. <a href=""diagnostics.asp?ixStep=" + ixStep) + @"&fResetBugEvent=1"">You can have DrataRa start this process again by clicking here.</a> (Note: this process
			is run in the background and takes a while (hours) to finish, but you can continue with other tests and use DrataRa in the meantime.</p>");
                }
                else {
                    Response.Write("<p>ixBugEventLatest backfill has completed correctly.</p>" +
                            "");
                }
                CloseRS(ref rs);
            }
            Return = true;
            return Return;
        }
        
        /// <summary>
        /// Runs CheckBugIndex for each foreign-key column of Bug and prints a success line only if
        /// none of them found orphans. The step itself always returns true.
        /// </summary>
        [Wasabi.Runtime.CodeGeneratorAttribute("DiagnosticStepGenerator", -10)]
        [Wasabi.Runtime.UseAliasAttribute()]
        internal bool RawTestRogueCases() {
            bool fSuccess = false;
            bool Return = false;
            Response.Write((@"
	<h2>Rogue Case Check</h2>
	<p>DrataRa will now look through your database and search for any cases that are unusual or out of place which may be causing errors.</p>
	"));
            fSuccess = true;
            // Each check is evaluated before it is ANDed with fSuccess, so every check runs and
            // prints its own list even after an earlier one has failed. Putting fSuccess first
            // would short-circuit and skip the later checks.
            fSuccess = (CheckBugIndex("ixBugEventLatest", "ixBugEvent", "BugEvent") 
                        && fSuccess);
            fSuccess = (CheckBugIndex("ixPersonAssignedTo", "ixPerson", "Person") 
                        && fSuccess);
            fSuccess = (CheckBugIndex("ixProject", "ixProject", ACL_PROJECT_SECTION_NAME) 
                        && fSuccess);
            fSuccess = (CheckBugIndex("ixArea", "ixArea", "Area") 
                        && fSuccess);
            fSuccess = (CheckBugIndex("ixFixFor", "ixFixFor", "FixFor") 
                        && fSuccess);
            fSuccess = (CheckBugIndex("ixStatus", "ixStatus", "Status") 
                        && fSuccess);
            fSuccess = (CheckBugIndex("ixCategory", "ixCategory", "Category") 
                        && fSuccess);
            // A failing check has already written its own list of bad cases, so only success needs
            // a message here.
            if (fSuccess) {
                Response.Write((("<p>Rogue case check succeeded.</p>" + Strings.vbCrLf)));
            }
            Return = true;
            return Return;
        }
        
        /// <summary>
        /// Lists Bug rows whose sIxBugColumn has no matching sIxTableColumn row in sTable, and
        /// returns false if any are found. The three names are joined straight into the SQL text,
        /// so they must be plain identifiers. For "ixArea", "ixArea", "Area" the query left-joins
        /// Area on Area.ixArea = Bug.ixArea and keeps the rows where Area.ixArea IS NULL.
        /// </summary>
        internal bool CheckBugIndex(string sIxBugColumn, string sIxTableColumn, string sTable) {
            ObdaLor.DrataRa.CCmd cmd = null;
            Wasabi.Runtime.ADO.RecordSet rs = null;
            object ixBad = new object();
            string strIxBad = null;
            bool Return = false;
            Return = true;
            cmd = GetCmd(
                    ("SELECT Bug.ixBug AS ixBug, Bug.sTitle AS sTitle, Bug." + sIxBugColumn 
                            + " AS " + sIxBugColumn 
                            + " FROM Bug LEFT OUTER JOIN " + sTable 
                            + " ON " + sTable 
                            + "." + sIxTableColumn 
                            + " = Bug." + sIxBugColumn 
                            + " WHERE " + sTable 
                            + "." + sIxTableColumn 
                            + " IS NULL"), 
                    "");
            // A Bug row whose column is NULL matches no row in sTable either, so it is also listed
            // as bad.
            rs = cmd.Execute();
            if (!(rs.EOF)) {
                Return = false;
                Response.Write((@"<p>DrataRa has found some cases that have an " + sIxBugColumn) + @" index pointing to a non-existent row.  
		This usually happens if you delete data directly from your database or imported from another tool and didn't 
		fully fill out all the DrataRa database fields.  DrataRa should still work fine, but this may be something you
		want to try and fix directly in the database.</p>
		<ul>
		");
                for (; !(rs.EOF); ) {
                    ixBad = rs[sIxBugColumn].ValueOrNull;
                    // A database NULL is shown as the text NULL. Any other value is converted to a
                    // string and cleaned before it is written to the page.
                    strIxBad = ((ixBad == System.DBNull.Value) ? "NULL" : UnicodeClean(Conversion.CStr(ixBad)));
                    Response.Write((("<li>Case " + ((System.Int32)(rs["ixBug"].Value))) 
                                    + (" (" + UnicodeClean(NullToBlank(rs["sTitle"]))) 
                                    + (") has a bad " + sIxBugColumn) 
                                    + (" value (It is set to \"" + strIxBad) 
                                    + "\")</li>"));
                    rs.MoveNext();
                }
                Response.Write("</ul>");
            }
            // The recordset is closed on both paths, including when no orphans were found.
            CloseRS(ref rs);
            return Return;
        }
        
        /// <summary>
        /// Sends a test message from the current user's address to that same address through the
        /// site's SMTP settings. A missing SMTP server is reported as info and still passes.
        /// </summary>
        [Wasabi.Runtime.CodeGeneratorAttribute("DiagnosticStepGenerator", -10)]
        [Wasabi.Runtime.UseAliasAttribute()]
        internal bool RawTestMail() {
            Wasabi.Runtime.Mail.MailMessage objMessage = null;
            Wasabi.Runtime.Mail.SmtpWrapper smtp = null;
            bool Return = false;
            Response.Write((@"
	<h2>Mail Server Test</h2>	
	<p>DrataRa will now test your mailserver settings by sending a message to 
	your email address as you have it in DrataRa: " + UnicodeClean(GetEmail())) + @"</p>
	");
            // Requires a logged-in normal user, because GetEmail supplies both the sender and the
            // recipient.
            if ((IsNormalUser() == false)) {
                DiagnosticError("You are not logged in.  You must be logged in as a normal user for this test.", "");
                Return = false;
            }
            else {
                // With no SMTP server configured there is nothing to test, so the step returns
                // true instead of reporting an error.
                if ((CanSiteSendEmail() == false)) {
                    Info("You do not have an smtp server set in your <a href=\"default.asp?pg=pgSiteConfigure\">Site settings</a>", "");
                    Return = true;
                }
                else {
                    // The outer catch only sees failures from the MailMessage constructor.
                    // Anything after construction, including SiteSmtp and Send, falls into the
                    // inner catch. Both paths end with a false result.
                    try {
                        objMessage = new Wasabi.Runtime.Mail.MailMessage();
                        try {
                            objMessage.AddAddresses(objMessage.To, GetEmail(), true);
                            objMessage.SetFrom(GetEmail(), true);
                            objMessage.Subject = Conversion.CStr("DrataRa Test Message");
                            objMessage.Body = Conversion.CStr(("The body of the DrataRa Test Message" + Strings.vbCrLf));
                            smtp = SiteSmtp();
                            smtp.Send(objMessage);
                            Info((("Mail message sent to " + GetEmail()) 
                                            + ".  Check your mailbox.  If you didn\'t receive it, consult the knowledge base."), "http://www.obdalor.com/DrataRa/KB/trouble/NotificationProblems.html");
                            Return = true;
                            // Returns early on success, which skips the Return = false that both
                            // failure paths reach.
                            return Return;
                        }
                        catch (System.Exception e) {
                            DiagnosticError(("Couldn\'t construct the mail message. Error: " + e.ToString()), "http://www.obdalor.com/DrataRa/KB/trouble/NotificationProblems.html");
                        }
                    }
                    catch (System.Exception e) {
                        DiagnosticError(("Could not create SMTP client: " + e.ToString()), "http://www.obdalor.com/DrataRa/KB/trouble/NotificationProblems.html");
                    }
                    Return = false;
                }
            }
            return Return;
        }
        
        /// <summary>
        /// For each configured mailbox, it loads the settings, opens an IMAP or POP client with a
        /// trace file, logs in, and prints a preview of every message with a delete link. The first
        /// login or fetch failure ends the whole step with false.
        /// </summary>
        [Wasabi.Runtime.CodeGeneratorAttribute("DiagnosticStepGenerator", -10)]
        [Wasabi.Runtime.UseAliasAttribute()]
        internal bool RawTestMailboxes() {
            CMailboxList ml = null;
            Wasabi.Runtime.ADO.RecordSet rs = null;
            CMailbox m = null;
            Wasabi.Runtime.Mail.IMailClient objClient = null;
            Wasabi.Runtime.Scripting.FileSystem fso = null;
            Wasabi.Runtime.Scripting.TextStream fi = null;
            string strTrace = null;
            int i = 0;
            string sMessage = null;
            Wasabi.Runtime.Mail.MailMessage oMsg = null;
            string date = null;
            bool Return = false;
            Response.Write((@"
	<h2>Mailbox Server Test</h2>	
	<p>DrataRa will now test your mailbox settings.</p>
	"));
            ml = new CMailboxList();
            rs = ml.ListNow();
            // An empty mailbox list is not a failure; it is reported as info and the step passes.
            if (rs.EOF) {
                Info("You have no mailboxes currently set.", "");
                Return = true;
            }
            else {
                try {
                    // After each mailbox, the loop step moves to the next record and logs out the
                    // current client.
                    for (; !(rs.EOF); rs.MoveNext()
                        , objClient.Logout()) {
                        m = new CMailbox();
                        m.Load(((System.Int32)(rs["ixMailbox"].Value)));
                        Response.Write(@"
			Mailbox: " + UnicodeClean(m.sServer) + @"<br />
			Port: " + UnicodeClean(m.sPort) + @"<br />
			User: " + UnicodeClean(m.sUser) + @"<br />
			Password: not shown<br />
			Attempting to connect to mailbox...<br />
			");
                        if (m.fIMAP) {
                            // The IMAP client also takes fDeleteMessages, while the POP client
                            // gets only the server, the credentials and the port. Both ports come
                            // from the string sPort through CLng.
                            objClient = new Wasabi.Runtime.Mail.ImapClient(m.sServer, m.sUser, m.sPass, Conversion.CLng(m.sPort), m.fDeleteMessages);
                        }
                        else {
                            objClient = new Wasabi.Runtime.Mail.PopClient(m.sServer, m.sUser, m.sPass, ((System.Nullable<System.Int32>)(Conversion.CLng(m.sPort))));
                        }
                        // The conversation is traced to trace.txt in the temp upload directory,
                        // and that file is read back only if login fails.
                        objClient.Trace((GetTempUploadDirectory() + "/trace.txt"), true, true, "S: ", "R: ");
                        objClient.Timeout = 60000;
                        try {
                            objClient.Login();
                        }
                        catch (System.Exception e) {
                            // On a login failure, it shows the traced server conversation, then
                            // deletes the trace file and returns false at once. Any later
                            // mailboxes are not tested.
                            DiagnosticError(("Could not login.  Error (from Pop): " + e.ToString()), "");
                            fso = new Wasabi.Runtime.Scripting.FileSystem();
                            fi = fso.OpenTextFile((GetTempUploadDirectory() + "/trace.txt"), ((System.Nullable<System.Int32>)(1)), ((System.Nullable<System.Boolean>)(null)), ((System.Nullable<System.Int32>)(null)));
                            strTrace = fi.ReadAll();
                            fi.Close();
                            fso.DeleteFile((GetTempUploadDirectory() + "/trace.txt"), ((System.Nullable<System.Boolean>)(null)));
                            Response.Write((@"Results from mail server conversation:<br /><textarea rows=""6"" cols=""80"">" + UnicodeClean(strTrace)) + "</textarea>");
                            Return = false;
                            return Return;
                        }
                        Info(("Connection succeeded.  # of Messages in mailbox: " + objClient.Count), "");
                        try {
                            i = objClient.Count;
                            // Walks the messages from the highest index down to 1. For example, a
                            // count of 3 visits 3, 2, 1.
                            for (; (i > 0); i = (i - 1)) {
                                sMessage = objClient.FetchSourcePreview(i, ((System.Nullable<System.Int32>)(10)));
                                oMsg = new Wasabi.Runtime.Mail.MailMessage();
                                oMsg.ParseEmail(sMessage, ((System.Nullable<System.Boolean>)(false)), ((System.Nullable<System.Boolean>)(true)));
                                Info((("Message Size #" + i) 
                                                + (": " + Strings.Len(sMessage))), "");
                                // The delete link goes through EncodedProtectedUrlPre and carries
                                // the mailbox id and the URL-encoded UID of this message.
                                Info((("UID: " + UnicodeClean(objClient.GetUidl(i))) 
                                                + (" <a href=\"default.asp?" + EncodedProtectedUrlPre("preDeletePopMessage")) 
                                                + (("&amp;ixMailbox=" + m.ixMailbox) 
                                                + ("&amp;sUID=" + HttpUtility.UrlEncode(objClient.GetUidl(i)))) 
                                                + "\">Click here</a> to delete the following message."), "");
                                // date is reset for each message and receives the parsed From
                                // value. It stays empty when no From was parsed.
                                date = "";
                                if ((oMsg.From != null)) {
                                    date = oMsg.From.ToString();
                                }
                                Info((((("From: " + UnicodeClean(date)) 
                                                + Strings.vbCrLf) 
                                                + ("<br />Subject: " + UnicodeClean(oMsg.Subject))) 
                                                + Strings.vbCrLf 
                                                + ("<br />" + UnicodeClean(oMsg.Body))), "");
                            }
                        }
                        catch (System.Exception e) {
                            // A failure while fetching or parsing logs the client out here,
                            // because returning skips the logout in the loop step.
                            Info(("There was an error getting msg: " + e.ToString()), "");
                            objClient.Logout();
                            Return = false;
                            return Return;
                        }
                    }
                    Return = true;
                }
                catch (System.Exception e) {
                    Info(("There was an error: " + e.ToString()), "");
                    Return = false;
                }
            }
            return Return;
        }
        
        /// <summary>
        /// Turns No Plugins Mode on or off when asked by a token-checked request, shows the current
        /// mode with a link to flip it, and lists the installed plugins. The step always returns
        /// true.
        /// </summary>
        [Wasabi.Runtime.UseAliasAttribute()]
        [Wasabi.Runtime.CodeGeneratorAttribute("DiagnosticStepGenerator", -10)]
        internal bool RawTestPlugins(int ixStep) {
            ObdaLor.DrataRa.CPlugin[] plugins = null;
            ObdaLor.DrataRa.CPlugin plugin = null;
            System.Collections.IEnumerator plugin_collection = null;
            bool Return = false;
            Return = true;
            if (BoolRequest("fSetPluginMode")) {
                // The change is applied only if the action token from the request matches
                // "PluginFailsafe". Otherwise the failure page is shown and the config is left as
                // it was.
                if ((CheckToken("PluginFailsafe", Request[ACTION_TOKEN_NAME]) == false)) {
                    errToken = FB_SECURITY_RESUBMIT_MANUAL;
                    ShowFailedActionTokenCheck();
                }
                else {
                    g_config.fPluginFailsafe = BoolRequest("fPluginFailsafe");
                    g_config.Commit();
                }
            }
            Response.Write((@"
	<h2>Plugins</h2>	
	<p>This page allows you to turn off all DrataRa plugins by entering No Plugins Mode. You can then visit the <a href=""" + HtmlAttributeEncode(ObdaLor.DrataRa.UI.PluginEditor.PluginsUrl(null))) + @""">Plugins page</a> to disable or delete problem plugins.</p>
	");
            if (g_config.fPluginFailsafe) {
                Response.Write(@"
		<p><font color=""red"">You are currently in No Plugins Mode.</font></p>
	");
            }
            // The link asks for the opposite of the current mode. When the mode is off,
            // fPluginFailsafe=1 is sent and the link reads "Enter"; when it is on, 0 is sent and
            // it reads "Leave". The URL carries a fresh token so that the check above passes on
            // the next request.
            Response.Write(((((((("" + @"
	<p><a href=""diagnostics.asp?ixStep=" + ixStep) + "&amp;fSetPluginMode=1&amp;fPluginFailsafe=") 
                            + IntFromBool((g_config.fPluginFailsafe == false))) 
                            + "&amp;") 
                            + URLToken("PluginFailsafe")) 
                            + "\">") 
                            + (g_config.fPluginFailsafe ? "Leave" : "Enter") + " No Plugins Mode</a>.</p>" + @"

	"));
            plugins = PluginCache().AllPlugins();
            // A UBound below 0 means the array is empty.
            if ((Information.UBound(plugins) < 0)) {
                Response.Write("<p>You have no plugins installed.</p>");
            }
            else {
                Response.Write(@"<table border=""1"" cellspacing=""0"" cellpadding=""3"">");
                Response.Write("<tr><th>Name</th><th>Plugin ID</th></tr>");
                plugin_collection = PluginCache().AllPlugins().GetEnumerator();
                for (; plugin_collection.MoveNext(); ) {
                    plugin = ((ObdaLor.DrataRa.CPlugin)(plugin_collection.Current));
                    Response.Write((((((("<tr>" + "<td>") 
                                    + UnicodeClean(plugin.SDisplayName)) 
                                    + "</td>") 
                                    + "<td>") 
                                    + UnicodeClean(plugin.sPluginId)) 
                                    + "</td>") 
                                    + "</tr>");
                }
                Response.Write(@"
		</table>
		<br />
		");
            }
            return Return;
        }
        
        /// <summary>
        /// Builds the heartbeat URL from the configured site URL and fetches it synchronously. The
        /// step passes only if the status is 200 and the body starts with +, - or #.
        /// </summary>
        [Wasabi.Runtime.UseAliasAttribute()]
        [Wasabi.Runtime.CodeGeneratorAttribute("DiagnosticStepGenerator", -10)]
        internal bool RawTestMaintenance() {
            Wasabi.Runtime.Error diagnosticError = new Wasabi.Runtime.Error();
            string sURL = null;
            Wasabi.Runtime.Xml.ServerXmlHttp xmlHttp = null;
            string bad = null;
            string text = null;
            bool Return = false;
            sURL = g_config.sURL;
            // Makes sure there is exactly one separator before heartbeat.asp. For example, a base
            // ending in "app" becomes "app/heartbeat.asp", and "app/" gets no extra slash.
            if ((Strings.Right(sURL, 1) != "/")) {
                sURL = (sURL + "/");
            }
            sURL = (sURL + "heartbeat.asp");
            Response.Write((@"
	<h2>Maintenance URL Test</h2>	
	<p>DrataRa will now test to make sure your maintenance URL is reachable.</p>
	<p>The maintenance url is " + UnicodeClean(sURL)) + @"</p>
	");
            // Compares the first five characters, lowercased, of the configured URL with "https"
            // to decide whether to show the certificate note.
            if ((Strings.LCase(Strings.Left(g_config.sURL, Strings.Len("https"))) == "https")) {
                Response.Write(@"
		<p>Your maintenance url is set to an SSL address. Some people have problems with SELF SIGNED certificates and the heartbeat service.
		If you have a self signed certificate, and this test fails, and you are on a windows machine, you can just <a href=""http://blog.example/self-signed-certificates.aspx"">
		add the certificate to the trusted root authority on the DrataRa server</a>.
		Effectively at some level, there is a warning coming up that says ""This is a self signed certificate.  Is this ok?"" and DrataRa doesn't have
		the ability to answer that dialog, so you need to make it so the dialog never appears. </p>
	");
            }
            Response.Write(@"
	");
            // The note about a restricted caller address is shown only when
            // sHeartbeatRemoteAddress is not empty.
            if ((Strings.Len(g_config.sHeartbeatRemoteAddress) > 0)) {
                Response.Write(((@"
		<p>Currently, only requests from IP Address " + g_config.sHeartbeatRemoteAddress) + (@" are allowed to access heartbeat.  This setting
		is stored in the registry under HKLM\Software\ObdaLor Software\DrataRa\[path to your install]\sHeartbeatRemoteAddress.  If 
		you are having trouble loading the Maintenance page, you may need to adjust this key.</p>" + @"
	")));
            }
            xmlHttp = new Wasabi.Runtime.Xml.ServerXmlHttp();
            xmlHttp.SetTimeout(120000);
            // In resume mode, errors from Open or Send are recorded rather than thrown. The false
            // argument makes the request synchronous, so Status is ready after Send.
            diagnosticError.Resume = true;
            try {
                xmlHttp.Open("GET", sURL, ((System.Nullable<System.Boolean>)(false)), ((string)(null)), ((string)(null)));
            }
            catch (System.Exception e) {
                diagnosticError.LoadFromException(e);
            }
            try {
                xmlHttp.Send("");
            }
            catch (System.Exception e) {
                diagnosticError.LoadFromException(e);
            }
            try {
                // Any recorded error number fails the step. Otherwise the step passes only on HTTP
                // status 200.
                if ((diagnosticError.Number != 0)) {
                    try {
                        Return = false;
                    }
                    catch (System.Exception e) {
                        diagnosticError.LoadFromException(e);
                    }
                }
                else {
                    try {
                        Return = (xmlHttp.Status == 200);
                    }
                    catch (System.Exception e) {
                        diagnosticError.LoadFromException(e);
                    }
                }
            }
            catch (System.Exception e) {
                diagnosticError.Resume = true;
                if (diagnosticError.Resume) {
                    diagnosticError.LoadFromException(e);
                }
                else {
                    throw;
                }
            }
            // Clears the recorded error after its number has been used to set the result.
            diagnosticError.Resume = false;
            diagnosticError.Clear();
            if (Return) {
                Info("The maintenance url can be reached successfully!", "");
                text = xmlHttp.ResponseText;
                // Only the first character of the body is checked. A body such as "<html>" starts
                // with "<" and fails, and an empty body gives an empty string and fails too. In
                // both cases the full body is shown.
                bad = Strings.Mid(text, 1, 1);
                if ((bad != "+") 
                            && ((bad != "-") 
                            && (bad != "#"))) {
                    Response.Write((@"HOWEVER, the maintenance URL should return simply a +, a -, or a # but in this install it is returning:<br />" + @"<textarea rows=10 cols=60>") + (UnicodeClean(text) + @"</textarea>"));
                    Return = false;
                }
            }
            else { Response.Write((@"
	<p>DrataRa could not reach this URL.  Check to make sure the URL is set correctly in the Site page.</p>
	<p>You can also try logging on to the DrataRa machine as the DrataRa user and loading the above URL in a web browser.
	You should see either a + or a - sign.  Read <a href=""http://www.obdalor.com/DrataRa/docs/60/topics/setup/DrataRaMaintenanceService.html"">here for more info</a>.</p>
	"));
            }
            return Return;
        }
    }
}
