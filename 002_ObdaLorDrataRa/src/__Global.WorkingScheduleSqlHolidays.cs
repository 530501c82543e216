/*
 * Builds the HTML for viewing and editing a working schedule (working days, daily hours, lunch,
 * auto-clock and holidays) and saves the posted form back through CWorkingSchedule; an ixPerson of
 * 0 selects the site-wide schedule instead of a person's. StandaloneWorkingSchedule wraps
 * ListWorkingSchedule in a form, and ListWorkingSchedule and ReadOnlyWorkingSchedule both load a
 * CWorkingSchedule, walk the days through ShowDays with a callback, and show stored UTC hours in
 * local time via CTZHoursFromUTCHours. Holiday output always goes through DoListHolidays, whether
 * from ListHolidays or from ListHolidaysAlaCarte, which wraps it in XML elements. The editing pane
 * from EditableHolidayPane and the table share the "HolidayTable" key, and the new-entry script
 * built in DoListHolidays fills that pane's element ids. TrySQL and ShowSQL form an admin debug
 * page that runs a typed SQL statement and renders its result, and both return early unless
 * AllowPgSQL holds.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    using Wasabi.Runtime.ADO;
    using Wasabi.Runtime.Functional;
    
    internal partial class __Global : GlobalBase {
        
        /// <summary>
        /// Runs once per instance because the HasRun flag is checked first and set before the array
        /// is built; later calls leave rgRepositoryTypes as built the first time. The array has
        /// eight entries, and its last is default(RepositoryType).
        /// </summary>
        internal void editRepositories_was() {
            if (editRepositories_wasHasRun) {
                return ;
            }
            editRepositories_wasHasRun = true;
            this.rgRepositoryTypes = new RepositoryType[8] {
                    RepositoryType.SVN, 
                    RepositoryType.Mercurial, 
                    RepositoryType.Perforce, 
                    RepositoryType.TFS, 
                    RepositoryType.VSS, 
                    RepositoryType.Vault, 
                    RepositoryType.CVS, 
                    default(RepositoryType)};
        }
        
        internal void StandaloneWorkingSchedule(int ixPerson, string sError, string pgBack) {
            string sName = null;
            CPerson objPerson = null;
            
            // The dialog title falls back to FB_SITE and switches to the person's full name only
            // for a nonzero ixPerson, matching the 0-means-site convention used by
            // ListWorkingSchedule.
            sName = FB_SITE;
            if (ixPerson != 0) {
                objPerson = new CPerson();
                objPerson.Load(ixPerson);
                sName = objPerson.sFullName;
            }
            this.Response.Write("\r\n\t");
            this.DlgBegin(FB_WORKING_SCHEDULE + ": " + this.UnicodeClean(sName));
            this.Response.Write("\r\n\t<form action=\"default.asp\" method=\"POST\">\r\n\t\t");
            this.Response.Write(this.ProtectedFormPre("preSaveWorkingSchedule"));
            this.Response.Write("\r\n\t\t<input type=\"hidden\" name=\"pg\" value=\"pgWorkingSchedule\" />\r\n\t" +
                    "\t<input type=\"hidden\" name=\"pgBack\" value=\"");
            // pgBack comes from the caller and is passed through UnicodeClean before it is placed
            // inside the value attribute of the hidden pgBack field.
            this.Response.Write(this.UnicodeClean(pgBack));
            this.Response.Write("\" />\r\n\t\t");
            // "pgWorkingSchedule" becomes pgBackHolidays, so holiday create and edit links built
            // in DoListHolidays carry this page as their pgBack.
            this.ListWorkingSchedule(ixPerson, sError, "pgWorkingSchedule");
            this.Response.Write("\r\n\t\t");
            this.DlgOKCancel();
            this.Response.Write("\r\n\t\t");
            this.DlgEnd();
            this.Response.Write("\r\n\t</form>\r\n\t");
            this.DlgEnd();
            this.Response.Write("\r\n\t");
        }
        
        /// <summary>
        /// Calls fx once for each of the seven days, Sunday (0) through Saturday (6), in that
        /// order. The first argument is the English name that callers append to "f" to build field
        /// names such as "fMonday", which SaveWorkingSchedule reads back. The second is the FB_
        /// display text, which is also the key passed to IsWorking.
        /// </summary>
        internal void ShowDays(Sub<string, string, int> fx) {
            fx.Invoke("Sunday", FB_SUNDAY, 0);
            fx.Invoke("Monday", FB_MONDAY, 1);
            fx.Invoke("Tuesday", FB_TUESDAY, 2);
            fx.Invoke("Wednesday", FB_WEDNESDAY, 3);
            fx.Invoke("Thursday", FB_THURSDAY, 4);
            fx.Invoke("Friday", FB_FRIDAY, 5);
            fx.Invoke("Saturday", FB_SATURDAY, 6);
        }
        
        /// <summary>
        /// Shows the same schedule data as ListWorkingSchedule but as plain text with no form
        /// fields. The percent-time block appears only for a real person (ixPerson &gt; 0), and
        /// ListHolidays is called with fReadOnly true, so no edit or delete controls are rendered.
        /// </summary>
        internal void ReadOnlyWorkingSchedule(int ixPerson) {
            CWorkingSchedule booker = null;
            bool fSunday = false;
            Sub<string, string, int> ShowDay = null;
            
            booker = new CWorkingSchedule();
            booker.Load(ixPerson);
            if ((ixPerson > 0)) {
                this.DlgItemBegin((FB_PERCENT_TIME_TASKS + ":"));
                this.PercentTimeEditor(ixPerson).PgProjectPercentTimes(false);
                this.DlgItemEnd();
            }
            this.DlgItemBegin((FB_WORKING_DAYS + ":"));
            fSunday = false;
            // The lambda captures booker and fSunday; fSunday is set to false and never changed,
            // so a day is written exactly when booker.IsWorking(dayFB) is true.
            ShowDay = (string day, string dayFB, int ixDay) => {
                if ((booker.IsWorking(dayFB) && !fSunday)) {
                    this.Response.Write(day);
                }
            }
            ;
            this.ShowDays(ShowDay);
            this.DlgItemEnd();
            this.DlgItemBegin((FB_DAILY_SCHEDULE + ":"));
            this.Response.Write(FB_WORKDAY_STARTS_AT);
            this.Response.Write(": ");
            // The stored start hour is in UTC; CTZHoursFromUTCHours converts it, taking
            // booker.dtLastUpdated as its second argument, and ConvertDoubleToTime formats the
            // resulting fractional hour for display.
            this.Response.Write(this.ConvertDoubleToTime(this.CTZHoursFromUTCHours(booker.nWorkdayStarts, booker.dtLastUpdated)));
            this.Response.Write("<br />");
            this.Response.Write(FB_WORKDAY_ENDS_AT);
            this.Response.Write(": ");
            this.Response.Write(this.ConvertDoubleToTime(this.CTZHoursFromUTCHours(booker.nWorkdayEnds, booker.dtLastUpdated)));
            this.Response.Write("<br />");
            this.DlgItemEnd();
            this.DlgItemBegin((FB_UPCOMING_HOLIDAYS + ":"));
            this.ListHolidays(ixPerson, "", true);
            this.DlgItemEnd();
        }
        
        internal void ListWorkingSchedule(int ixPerson, string sError, string pgBackHolidays) {
            int limit9 = 0;
            bool localTime = false;
            CWorkingSchedule objWS = null;
            Sub<string, string, int> ShowDay = null;
            const double maxLunch = 3;
            double n = 0;
            int h = 0;
            double m = 0;
            
            // An ixPerson of int.MinValue is mapped to 0 (site schedule); SaveWorkingSchedule
            // applies the same mapping to the posted ixPerson, so both sides agree on which
            // schedule is meant.
            if ((ixPerson == int.MinValue)) {
                ixPerson = 0;
            }
            // 550 is the width handed as a string to each DlgInstructionsWidth block here;
            // DoListHolidays also passes 550 to EditableTableBodyBegin.
            limit9 = 550;
            // localTime is true for any nonzero ixPerson. It picks the person or site wording for
            // the instructions and the holidays heading, and it hides the site-holiday explanation
            // for a person.
            localTime = (0 != ixPerson);
            if ((Strings.Len(sError) > 0)) {
                this.BugTip(FB_WARNING_HEADLINE, sError, true);
            }
            objWS = new CWorkingSchedule();
            objWS.Load(ixPerson);
            this.Response.Write("\r\n\t<p>");
            this.Response.Write(this.sIif(localTime, FB_WORKING_SCHEDULE_INSTRUCTIONS, FB_WORKING_SCHEDULE_INSTRUCTIONS_SITE));
            // This hidden ixPerson is what SaveWorkingSchedule reads with IntRequest("ixPerson")
            // to decide whose schedule to modify.
            this.Response.Write("</p>\r\n\r\n\t<input type=\"hidden\" name=\"ixPerson\" value=\"");
            this.Response.Write(ixPerson);
            this.Response.Write("\" />\r\n\t");
            if ((ixPerson > 0)) {
                this.DlgItemBegin((FB_PERCENT_TIME_TASKS + ":"));
                this.PercentTimeEditor(ixPerson).PgProjectPercentTimes(true);
                this.Response.Write("\r\n\t\t\t<br/>\r\n\t\t\t");
                this.DlgInstructionsWidth(FB_PERCENT_TIME_EXAMPLE, Conversion.CStr(limit9));
                this.DlgItemEnd();
            }
            this.Response.Write("\r\n\t");
            this.DlgItemBegin((FB_WORKING_DAYS + ":"));
            this.Response.Write("\r\n\t\t");
            // Each checkbox is named "f" + day with value 1, which is the shape
            // SaveWorkingSchedule expects for its 1 == IntRequest("fSunday") style tests. Browsers
            // omit unchecked boxes from a POST, so an unchecked day does not read as 1.
            ShowDay = (string day, string dayFB, int ixDay) => {
                this.Response.Write("<input type=\"checkbox\" name=\"f");
                this.Response.Write(day);
                this.Response.Write("\" value=\"1\" ");
                this.Response.Write(this.CheckedIfTrue(objWS.IsWorking(dayFB)));
                this.Response.Write(" class=\"dlg\" id=\"f");
                this.Response.Write(day);
                this.Response.Write("\" /> ");
                this.Response.Write(dayFB);
                this.Response.Write("\r\n\t\t\t");
            }
            ;
            this.ShowDays(ShowDay);
            this.Response.Write("\r\n\t\t<br />\r\n\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\t\r\n\t");
            this.DlgItemBegin((FB_DAILY_SCHEDULE + ":"));
            this.Response.Write("\r\n\r\n\t\t<label for=\"nWorkdayStarts\">");
            this.Response.Write(FB_WORKDAY_STARTS_AT);
            this.Response.Write(": </label>\r\n\t\t");
            // Hour lists are preselected with the local-time value converted from the stored UTC
            // hour; the same conversion is used for the end and lunch-start lists below.
            this.DlgListOfHours(this.CTZHoursFromUTCHours(objWS.nWorkdayStarts, objWS.dtLastUpdated), "nWorkdayStarts", 0, "", true);
            this.Response.Write("\r\n\r\n\t\t<label for=\"nWorkdayEnds\">");
            this.Response.Write(FB_AND_ENDS_AT);
            this.Response.Write(": </label>\r\n\t\t");
            this.DlgListOfHours(this.CTZHoursFromUTCHours(objWS.nWorkdayEnds, objWS.dtLastUpdated), "nWorkdayEnds", 0, "", true);
            this.Response.Write("\r\n\t\t<br />\r\n\r\n\t\t<input type =\"checkbox\" name=\"fHasLunch\" value=\"1\" ");
            this.Response.Write(this.CheckedIfTrue(objWS.fHasLunch));
            this.Response.Write(" class=\"dlg\" id=\"fHasLunch\" />\r\n\t\t<label for=\"nLunchStarts\">");
            this.Response.Write(FB_LUNCH_STARTS_AT);
            this.Response.Write("</label>\r\n\t\t");
            this.DlgListOfHours(this.CTZHoursFromUTCHours(objWS.nLunchStarts, objWS.dtLastUpdated), "nLunchStarts", 0, "", true);
            this.Response.Write("\r\n\r\n\t\t<label for=\"hrsLunchLength\">");
            this.Response.Write(FB_LUNCH_LENGTH);
            this.Response.Write("</label>\r\n\t\t<select name=\"hrsLunchLength\" \r\n\t\t\t\tsize=\"1\"\r\n\t\t\t\tclass=\"filter\"\r\n\t\t\t\tstyle=\"width:100px\" id=\"hrsLunchLength\">\r\n\t\t\t");
            // Offers lunch lengths from 0.25 to 3 hours in quarter-hour steps, 12 options in all;
            // 0.25 is exact in binary floating point, so the running sum reaches 3.0 exactly and
            // the last option is included. Example: n = 1.75 gives h = 1 (Int truncates) and m =
            // 0.75 * 60 = 45, shown as "1 FB_HOUR 45 FB_MINUTE_INITIAL"; n = 0.5 shows only "30
            // …", and n = 2 shows only the hours part.
            for (n = 0.25; (n <= maxLunch); n = (n + 0.25)) {
                h = Conversion.Int(n);
                m = ((n - h) 
                            * 60);
                this.Response.Write("<option ");
                // Selection compares the CStr text of the stored length with the CStr text of n,
                // so a stored length that is not a quarter-hour multiple leaves no option marked
                // selected.
                this.Response.Write(this.SelectedIfSame(Conversion.CStr(objWS.hrsLunchLength), Conversion.CStr(n)));
                this.Response.Write(" value=\"");
                this.Response.Write(Conversion.CStr(n));
                this.Response.Write("\">");
                if ((h > 0)) {
                    this.Response.Write((Conversion.CStr(h) + (" " + (this.sIif((h == 1), FB_HOUR, FB_HOURS) + " "))));
                }
                if ((m > 0)) {
                    this.Response.Write((Conversion.CStr(m) + (" " + FB_MINUTE_INITIAL)));
                }
                this.Response.Write("</option>");
            }
            this.Response.Write("\r\n\t\t</select><script>DLCL();</script>\r\n\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\r\n\t");
            this.DlgItemBegin((FB_CLOCK + ":"));
            this.Response.Write("\r\n\t\t<input type =\"checkbox\" name=\"fAutoClock\" value=\"1\" ");
            this.Response.Write(this.CheckedIfTrue(objWS.fAutoClock));
            this.Response.Write(" class=\"dlg\" id=\"fAutoClock\" /> ");
            this.Response.Write(FB_AUTO_CLOCK);
            this.Response.Write("\r\n\t\t");
            this.DlgInstructionsWidth(FB_EXPLAIN_DAILY_SCHEDULE, Conversion.CStr(limit9));
            this.Response.Write("\r\n\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\r\n\t");
            // The heading uses person or site wording, and the editing pane is written before the
            // table; both refer to the same "HolidayTable" key.
            this.DlgItemBegin((this.sIif(localTime, FB_UPCOMING_HOLIDAYS, FB_UPCOMING_HOLIDAYS_SITE) + ":"));
            this.Response.Write("\r\n\t\t\r\n\t\t");
            this.EditableHolidayPane(ixPerson);
            this.Response.Write("\r\n\t\t");
            this.ListHolidays(ixPerson, pgBackHolidays);
            this.Response.Write("\r\n\t\t");
            // The site-holiday explanation appears only on the site schedule, where localTime is
            // false.
            if ((false == localTime)) {
                this.DlgInstructionsWidth(FB_EXPLAIN_SITE_HOLIDAYS, Conversion.CStr(limit9));
            }
            this.Response.Write("\r\n\t\t\r\n\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\t\r\n");
        }
        
        /// <summary>
        /// Returns true without saving when the Cancel button was pressed. It returns false,
        /// leaving errSchedule untouched, when a non-admin posts an ixPerson other than their own
        /// GetPersonID(). Otherwise it returns whatever CWorkingSchedule.Modify returns, and Modify
        /// receives errSchedule by reference.
        /// </summary>
        internal bool SaveWorkingSchedule(ref string errSchedule) {
            int ixPerson = 0;
            CWorkingSchedule objWorkingSchedule = null;
            bool retval = false;
            
            retval = false;
            // The Cancel test compares the submitted "OK" button value with the FB_CANCEL display
            // text, so it depends on the button label matching that text exactly.
            if ((this.Request["OK"] == FB_CANCEL)) {
                retval = true;
                return retval;
            }
            ixPerson = this.IntRequest("ixPerson");
            if ((ixPerson == int.MinValue)) {
                ixPerson = 0;
            }
            // A non-admin can save only when the posted ixPerson equals their own GetPersonID();
            // admins can save any person's schedule or the site schedule.
            if (((this.IsAdmin(null) == false) 
                        && (ixPerson != this.GetPersonID()))) {
                return retval;
            }
            objWorkingSchedule = new CWorkingSchedule();
            objWorkingSchedule.Load(ixPerson);
            // Modify takes, in order: the seven day flags from Sunday to Saturday, the workday
            // start and end, the lunch flag, the lunch start and length, and the auto-clock flag.
            // Each flag is true only when its posted value parses to 1. The hours are read with
            // HoursRequest and the lunch length with DoubleRequest, and all four pass through
            // ConvertDecimalLocale.
            retval = objWorkingSchedule.Modify((1 
                            == this.IntRequest("fSunday")), (1 
                            == this.IntRequest("fMonday")), (1 
                            == this.IntRequest("fTuesday")), (1 
                            == this.IntRequest("fWednesday")), (1 
                            == this.IntRequest("fThursday")), (1 
                            == this.IntRequest("fFriday")), (1 
                            == this.IntRequest("fSaturday")), this.ConvertDecimalLocale(this.HoursRequest("nWorkdayStarts")), this.ConvertDecimalLocale(this.HoursRequest("nWorkdayEnds")), (1 
                            == this.IntRequest("fHasLunch")), this.ConvertDecimalLocale(this.HoursRequest("nLunchStarts")), this.ConvertDecimalLocale(this.DoubleRequest("hrsLunchLength")), (1 
                            == this.IntRequest("fAutoClock")), ref errSchedule);
            return retval;
        }
        
        internal void editWorkingSchedule_was() {
        }
        
        /// <summary>
        /// Returns "" when AllowPgSQL fails; otherwise it always returns an HTML table, which is
        /// empty when sSQL is empty. Statements beginning with "select" or "show" run through
        /// Execute and have their rows rendered. Any other statement runs through ExecuteNonQuery
        /// and yields no rows. A failure becomes a single error row instead of an exception.
        /// </summary>
        internal string TrySQL(string sSQL) {
            Error err = new Error();
            System.Text.StringBuilder sReturn = null;
            RecordSet objRS = null;
            int i = 0;
            Field objField = null;
            int limit10 = 0;
            int limit11 = 0;
            int step9 = 0;
            int limit12 = 0;
            int limit13 = 0;
            int step10 = 0;
            byte[] aBin = null;
            string retval = null;
            
            retval = "";
            if ((this.AllowPgSQL() == false)) {
                return retval;
            }
            sReturn = new System.Text.StringBuilder();
            if ((Strings.Len(sSQL) > 0)) {
                objRS = null;
                // With Resume set, every catch below records the exception into err and carries
                // on, so execution continues to the rendering step and err.Number tells whether
                // anything failed.
                err.Resume = true;
                try {
                    sSQL = Strings.Trim(sSQL);
                }
                catch (System.Exception exp4) {
                    err.LoadFromException(exp4);
                }
                try {
                    // InStr is 1-based, so a result of 1 means the lowercased, trimmed text starts
                    // with the keyword; "  SELECT id FROM t" becomes "select id from t" and takes
                    // the Execute branch. Any text starting with those letters, such as "showing",
                    // also matches.
                    if (((1 
                                == Strings.InStr(Strings.LCase(sSQL), "select", null)) 
                                || (1 
                                    == Strings.InStr(Strings.LCase(sSQL), "show", null)))) {
                        try {
                            objRS = this.dbGlobal.Execute(sSQL);
                        }
                        catch (System.Exception exp5) {
                            err.LoadFromException(exp5);
                        }
                    }
                    else {
                        try {
                            this.dbGlobal.ExecuteNonQuery(sSQL);
                        }
                        catch (System.Exception exp6) {
                            err.LoadFromException(exp6);
                        }
                    }
                }
                catch (System.Exception exp8) {
                    err.Resume = true;
                    if (err.Resume) {
                        err.LoadFromException(exp8);
                    }
                    else {
                        throw;
                    }
                }
                try {
                    // When any earlier step recorded an error, only one header row with the error
                    // number and description is appended, and no data is rendered.
                    if ((err.Number != 0)) {
                        try {
                            sReturn.Append(("<tr><th>Error: " + (err.Number + (" - " + (err.Description + "</th></tr>")))));
                        }
                        catch (System.Exception exp9) {
                            err.LoadFromException(exp9);
                        }
                    }
                }
                catch (System.Exception exp12) {
                    err.Resume = true;
                    if (err.Resume) {
                        err.LoadFromException(exp12);
                    }
                    else {
                        throw;
                    }
                }
                // Rows are rendered only when no error was recorded; err is then cleared and
                // Resume turned off.
                if ((err.Number == 0)) {
                    err.Resume = false;
                    err.Clear();
                    // objRS stays null on the ExecuteNonQuery path, and a State of 0 means the
                    // recordset is closed; either case renders nothing.
                    if (!((objRS == null) 
                                || (objRS.State == 0))) {
                        // The grey header row of field names is written only when at least one row
                        // exists, so an empty result produces a table with no rows at all.
                        if ((objRS.EOF == false)) {
                            sReturn.Append("<tr bgcolor=\"#CCCCCC\">");
                            limit10 = (objRS.Fields.Count - 1);
                            step9 = 1;
                            for (i = 0; ((step9 > 0) 
                                        && (i <= limit10)); i = (i + step9)) {
                                objField = objRS.Fields[i];
                                sReturn.Append(("<th>" + (objField.Name + "</th>")));
                            }
                            sReturn.Append("</tr>");
                        }
                        while ((objRS.EOF == false)) {
                            sReturn.Append("<tr>");
                            limit12 = (objRS.Fields.Count - 1);
                            step10 = 1;
                            for (i = 0; ((step10 > 0) 
                                        && (i <= limit12)); i = (i + step10)) {
                                sReturn.Append("<td>");
                                if (objRS.Fields[i].IsNull) {
                                    sReturn.Append("NULL");
                                }
                                else {
                                    // Binary values are summarised by length, UBound + 1, so a
                                    // 16-byte value (UBound 15) shows as "[16 bytes]". Database
                                    // nulls show as "NULL", and every other value is converted
                                    // with CStr and passed through UnicodeClean.
                                    if ((Information.TypeName(objRS.Fields[i].Value) == "Byte()")) {
                                        aBin = ((byte[])(objRS.Fields[i].Value));
                                        sReturn.Append((("[" + ((Information.UBound(aBin, null) + 1) + " bytes]"))));
                                    }
                                    else {
                                        sReturn.Append(this.UnicodeClean(Conversion.CStr(objRS.Fields[i].Value)));
                                    }
                                }
                                sReturn.Append("</td>");
                            }
                            sReturn.Append("</tr>");
                            objRS.MoveNext();
                        }
                    }
                }
            }
            // The table wrapper is added even when sReturn is empty, so callers always receive a
            // table element once AllowPgSQL has passed.
            retval = ("<table border=\"1\" cellpadding=\"2\" cellspacing=\"1\" width=\"100%\">" 
                        + (sReturn.ToString() + "</table>"));
            return retval;
        }
        
        /// <summary>
        /// Writes the SQL debug page: any errMain text as a BugTip, a form posting to pgSQL with
        /// the statement in the sSQL textarea, and sHTML below it (typically the output of TrySQL)
        /// written as given. The closing script points oFocusStart at the textarea.
        /// </summary>
        internal void ShowSQL(string sSQL, string sHTML) {
            if ((this.AllowPgSQL() == false)) {
                return ;
            }
            // The comparison is true when errMain is anything other than the empty string.
            if ((("" == this.errMain) 
                        == false)) {
                this.BugTip(FB_PRIORITY_PROBLEM, this.errMain, true);
            }
            this.Response.Write("\r\n\t<h2 color=\"red\">Warning: This form will execute queries directly aga" +
                    "inst your database.  Make a backup first before altering any data.</h2>\r" +
                    "\n\tSQL Query:\r\n\t<form method=\"post\" id=\"formWithTextArea\" name=\"formWithTextAr" +
                    "ea\" action=\"default.asp?pg=pgSQL\">\r\n\t");
            this.Response.Write(this.ProtectedFormPre("preSQL"));
            this.Response.Write("\r\n\t<textarea id=\"sSQL\" class=\"dlg\" rows=\"6\" cols=\"80\" wrap=\"virtual\" name=" +
                    "\"sSQL\">");
            this.Response.Write(sSQL);
            this.Response.Write("</textarea><br />\r\n\t<input type=\"submit\" value=\"Execute\" />\r\n\t</form>\r\n\t" +
                    "Results: \r\n\t");
            this.Response.Write(sHTML);
            this.Response.Write("\r\n\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t<!--\r\n\t\tvar oFoc" +
                    "usStart = document.formWithTextArea.sSQL;\r\n\t//-->\r\n\t</script>\r\n\t");
        }
        
        /// <summary>
        /// All three conditions must hold together: the user is an admin, g_config.fDebug is set,
        /// and AllowLocalMachineOnlySettings returns true. If any one fails, TrySQL returns "" and
        /// ShowSQL writes nothing.
        /// </summary>
        internal bool AllowPgSQL() {
            bool retval = false;
            
            retval = ((this.IsAdmin(null) 
                        && (this.g_config.fDebug && this.AllowLocalMachineOnlySettings())));
            return retval;
        }
        
        internal void editSQL_was() {
        }
        
        /// <summary>
        /// A missing fReadOnly becomes false. The table body from DoListHolidays is wrapped in the
        /// "HolidayTable" container, the same key that EditableHolidayPane and
        /// EditableTableBodyBegin use.
        /// </summary>
        internal void ListHolidays(int ixPerson, string pgBack, [Optional] bool? fReadOnly) {
            if ((fReadOnly == null)) {
                fReadOnly = false;
            }
            this.EditableTableContainerBegin("HolidayTable");
            this.DoListHolidays(ixPerson, pgBack, fReadOnly);
            this.EditableTableContainerEnd();
        }
        
        /// <summary>
        /// Holidays are editable by the person whose schedule it is or by any admin; for the site
        /// schedule (ixPersonSchedule 0) that is effectively admins, unless GetPersonID() returns
        /// 0.
        /// </summary>
        internal bool CanEditHolidays(int ixPersonEditing, int ixPersonSchedule) {
            bool retval = false;
            
            retval = (((ixPersonEditing == ixPersonSchedule) 
                        || this.IsAdmin(null)));
            return retval;
        }
        
        /// <summary>
        /// Emits the hidden edit pane and the delete-confirmation pane for the holiday table. The
        /// hidden ixHolidayToEdit, preHolidayToEdit and ixPersonToEdit inputs, along with the name,
        /// date, time and sTitle elements, start empty. They are filled client-side from the {sId,
        /// sTag, value} lists passed to ShowEditPaneJS, such as sNewVacation in DoListHolidays,
        /// whose sId values match these element ids.
        /// </summary>
        internal void EditableHolidayPane(int ixPerson) {
            this.EditableTablePaneBegin("HolidayTable");
            this.EditablePaneBegin();
            this.EditableTableSize(380);
            this.Response.Write("\t\r\n\t\t\t<input type=\"hidden\" name=\"ixHolidayToEdit\" id=\"ixHol" +
                    "idayToEdit\" value=\"\" />\r\n\t\t\t<input type=\"hidden\" name=\"preHolidayTo" +
                    "Edit\" id=\"preHolidayToEdit\" value=\"\" />\r\n\t\t\t<input type=\"hidd" +
                    "en\" name=\"ixPersonToEdit\" id=\"ixPersonToEdit\" value=\"\" />\r\n\t\t" +
                    "\r\n\t\t\t");
            this.DlgBegin("<span id=\"sTitle\">&nbsp;</span>");
            this.Response.Write("\r\n\t\t\r\n\t\t\t");
            this.DlgItemBegin(FB_NAME);
            this.Response.Write("\r\n\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\tsize=\"40\" \r\n\t\t\t\t\tmaxl" +
                    "ength=\"50\" \r\n\t\t\t\t\tname=\"sHolidayToEdit\" \r\n\t\t\t\t\tonkeypress=\"");
            // Key presses in the name field run DisableAndSubmitPaneJS for "HolidayTable" with the
            // quickEditHoliday(this) handler; the calendars and the OK/Cancel buttons below use
            // the same handler.
            this.Response.Write(this.DisableAndSubmitPaneJS("HolidayTable", "quickEditHoliday(this);"));
            this.Response.Write("\"\r\n\t\t\t\t\tid=\"sHolidayToEdit\" \r\n\t\t\t\t\tvalue=\"\"\r\n\t\t\t\t" +
                    "\tclass=\"dlg dlgText\"\r\n\t\t\t\t\tstyle=\"width:250px\" />\r\n\t\t\t\t");
            // XMLErrorSpecific in ListHolidaysAlaCarte targets "sHolidayToEdit", "dtHolidayToEdit"
            // and "dtHolidayEndToEdit", which are these container ids without the error_ prefix.
            this.DlgEditErrorContainer("error_sHolidayToEdit");
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\r\n\t\t\t");
            this.DlgItemBegin(FB_DATE);
            this.Response.Write("\r\n\t\t\t\t");
            // Both calendars start at Information.vbInvalidDate, so they show no date until the
            // pane is filled. Each time input sits in a span that starts hidden with display:none.
            this.ShowCalendar("dtHolidayToEdit", "dtTimeToEdit", Information.vbInvalidDate, true, "dlg", this.DisableAndSubmitPaneJS("HolidayTable", "quickEditHoliday(this);"));
            this.Response.Write(" <span id=\"timeField1\" style=\"display:none\">");
            this.ShowTime("dtTimeToEdit", Information.vbInvalidDate, "bugEditing");
            this.Response.Write("\r\n\t\t\t\t\t</span>\r\n\t\t\t\t");
            this.DlgEditErrorContainer("error_dtHolidayToEdit");
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\t\t\t\r\n\t\t\t");
            this.DlgItemBegin(FB_END_DATE);
            this.Response.Write("\r\n\t\t\t\t");
            this.ShowCalendar("dtHolidayEndToEdit", "dtEndTimeToEdit", Information.vbInvalidDate, true, "dlg", this.DisableAndSubmitPaneJS("HolidayTable", "quickEditHoliday(this);"));
            this.Response.Write(" <span id=\"timeField2\" style=\"display:none\">");
            this.ShowTime("dtEndTimeToEdit", Information.vbInvalidDate, "bugEditing");
            this.Response.Write("\r\n\t\t\t\t\t</span>\r\n\t\t\t\t");
            this.DlgEditErrorContainer("error_dtHolidayEndToEdit");
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\t\t\t\r\n\t\t\t");
            this.AllDayCheckBox(true);
            this.Response.Write("\r\n\t\t\t\r\n\t\t\t");
            this.DlgItemBegin("");
            this.Response.Write("\r\n\t\t\t\t");
            this.PaneButtonsOkCancel("HolidayTable", "quickEditHoliday(this);");
            this.Response.Write("\r\n\t\t\t");
            this.DlgItemEnd();
            this.Response.Write("\r\n\t\t\t\r\n\t\t\t");
            this.DlgEnd();
            this.Response.Write("\r\n\t\t");
            this.PaneEnd();
            this.DeletePaneBegin();
            this.Response.Write("\r\n\t\t\t<p class=\"headline\">");
            this.Response.Write(this.Swap1(FB_SURE_DELETE_HOLIDAY, "<span id=\"sToDelete\">&nbsp;</span>"));
            this.Response.Write("</p>\r\n\t\t\t<input id=\"ixToDelete\" name=\"ixToDelete\" type=\"hidd" +
                    "en\" value=\"\" />\r\n\t\t\t<table border=\"0\" cellspacing=\"0\">\r\n\t\t\t\t<tbo" +
                    "dy>\r\n\t\t\t\t\t");
            // ixPerson is concatenated straight into the quickDeleteHoliday script, while the
            // holiday id is read from the ixToDelete hidden input when the user confirms.
            this.PaneButtonsYesNo("HolidayTable", ("quickDeleteHoliday(this.form.ixToDelete.value, " 
                            + (ixPerson + ");")));
            this.Response.Write("\r\n\t\t\t\t</tbody>\r\n\t\t\t</table>\r\n\t\t");
            this.PaneEnd();
            this.EditableTablePaneEnd();
        }
        
        /// <summary>
        /// If any of the three error strings is non-empty, only the matching field-specific XML
        /// errors are written and the method returns without a table. C# concatenation treats null
        /// as empty, so null errors count as none. Otherwise it writes idEditableRow and then the
        /// table HTML from DoListHolidays inside an sHTML CDATA section. DoListHolidays is called
        /// without fReadOnly, so the rows are editable when CanEditHolidays allows it.
        /// </summary>
        internal void ListHolidaysAlaCarte(int ixPerson, int idEditableRow, string errName, string errDate, string errDate2, string pgBack) {
            if ((0 
                        < Strings.Len((errName + (errDate + errDate2))))) {
                if ((0 
                            < Strings.Len(errName))) {
                    this.XMLErrorSpecific(errName, "sHolidayToEdit");
                }
                if ((0 
                            < Strings.Len(errDate))) {
                    this.XMLErrorSpecific(errDate, "dtHolidayToEdit");
                }
                if ((0 
                            < Strings.Len(errDate2))) {
                    this.XMLErrorSpecific(errDate2, "dtHolidayEndToEdit");
                }
                return ;
            }
            // idEditableRow is an int, so the IsNumeric test holds and the element is written on
            // every successful call.
            if (Information.IsNumeric(idEditableRow)) {
                this.XMLElement("idEditableRow", Conversion.CStr(idEditableRow));
            }
            this.XMLCDataStart("sHTML");
            this.DoListHolidays(ixPerson, pgBack);
            this.XMLCDataStop("sHTML");
        }
        
        /// <summary>
        /// sixPerson is checked with IsNumeric, and non-numeric input becomes "-1" before CLng.
        /// Rows are editable only when CanEditHolidays allows the current user and fReadOnly is
        /// false. The Edit and Delete columns are added only in that case, giving 5 columns instead
        /// of 3, which is what the colspan below assumes.
        /// </summary>
        internal void DoListHolidays(object sixPerson, string pgBack, [Optional] bool? fReadOnly) {
            int ixPerson = 0;
            bool fEditable = false;
            bool fVacation = false;
            CHolidayList objHoliday = null;
            RecordSet objRS = null;
            string sNewVacation = null;
            
            if ((fReadOnly == null)) {
                fReadOnly = false;
            }
            if ((false == Information.IsNumeric(sixPerson))) {
                sixPerson = "-1";
            }
            ixPerson = Conversion.CLng(sixPerson);
            fEditable = ((this.CanEditHolidays(this.GetPersonID(), ixPerson) 
                        && (false == fReadOnly.Value)));
            // Any nonzero ixPerson, including the -1 fallback, selects vacation wording rather
            // than site-holiday wording.
            fVacation = (0 != ixPerson);
            this.EditableTableBodyBegin("HolidayTable", 550);
            this.Response.Write("\r\n\t\t<thead>\r\n\t\t\t<tr>\r\n\t\t\t\t");
            if (fEditable) {
                this.Response.Write("\r\n\t\t\t\t\t<th>");
                this.Response.Write(FB_EDIT);
                this.Response.Write("</th>\r\n\t\t\t\t\t<th>");
                this.Response.Write(FB_DELETE);
                this.Response.Write("</th>\r\n\t\t\t\t");
            }
            this.Response.Write("\r\n\t\t\t\t<th align=\"left\">");
            this.Response.Write(this.sIif(fVacation, FB_HOLIDAY_VACATION, FB_HOLIDAY));
            this.Response.Write("</th>\r\n\t\t\t\t<th align=\"left\">");
            this.Response.Write(FB_DATE);
            this.Response.Write("</th>\r\n\t\t\t\t<th align=\"left\">");
            this.Response.Write(FB_END_DATE);
            this.Response.Write("</th>\r\n\t\t\t</tr>\r\n\t\t</thead>\r\n\r\n\t\t<tbody>\r\n\r\n\t\t\t");
            objHoliday = new CHolidayList();
            objRS = objHoliday.ListUpcomingHolidays(ixPerson);
            // sNewVacation is a script array of {sId, sTag, value} entries that prefills the edit
            // pane for a new entry. It sets preHolidayToEdit to 'preNewHoliday', clears the
            // holiday id and name, and sets both start and end to the values from GetLocaleDate
            // and GetLocaleTime. It also sets ixPersonToEdit to this ixPerson and the title to the
            // new-vacation or new-holiday text.
            sNewVacation = ("[{\'sId\' : \'preHolidayToEdit\', \'sTag\' : \'input\', \'value\' : " +
                    "\'preNewHoliday\'}, {\'sId\' : \'ixHolidayToEdit\', \'sTag\' : \'input\', \'valu" +
                    "e\' : \'\'}, {\'sId\' : \'sHolidayToEdit\', \'sTag\' : \'input\', \'value\' : \'\'}, {\'" +
                    "sId\' : \'dtHolidayToEdit\', \'sTag\' : \'input\', \'value\' : \'"
                        + (this.GetLocaleDate() + ("\'}, {\'sId\' : \'dtTimeToEdit\', \'sTag\' : \'input\', \'value" +
                        "\' : \'"
                            + (this.GetLocaleTime() + ("\'}, {\'sId\' : \'ixPersonToEdit\', \'sTag\' : \'input\'," +
                            " \'value\' : \'"
                                + (ixPerson + ("\'}, {\'sId\' : \'dtHolidayEndToEdit\', \'sTag\' : \'in" +
                                "put\', \'value\' : \'"
                                    + (this.GetLocaleDate() + ("\'}, {\'sId\' : \'dtEndTimeToEdit\', \'sTag\' : \'i" +
                                    "nput\', \'value\' : \'"
                                        + (this.GetLocaleTime() + ("\'}, {\'sId\' : \'sTitle\', \'sTag\' : \'span" +
                                        "\', \'value\' : \'"
                                            + (this.sIif(fVacation, FB_NEW_VACATION, FB_NEW_HOLIDAY) + "\'}]"))))))))))));
            // The FB_NONE row appears only when there are no upcoming holidays and editing is off;
            // an editable empty list shows just the create row below.
            if ((objRS.EOF 
                        && (false == fEditable))) {
                this.Response.Write("<tr><td colspan=\"5\">");
                this.Response.Write(FB_NONE);
                this.Response.Write("</td></tr>");
            }
            while ((objRS.EOF == false)) {
                // Each upcoming holiday is rendered by HolidayRow, and objRS is closed through
                // CloseRS once the loop reaches EOF.
                this.HolidayRow(objRS, ixPerson, fEditable, pgBack, fReadOnly);
                objRS.MoveNext();
            }
            this.CloseRS(ref objRS);
            if (fEditable) {
                this.Response.Write("\r\n\t\t\t\t<tr>\r\n\t\t\t\t\t<td align=\"center\">\r\n\t\t\t\t\t\t");
                // The new icon and the link both point to pgEditHoliday with ixHoliday=-1 and
                // carry the same onclick. That onclick opens the pane with sNewVacation, the
                // 'newholiday' argument and sCheckBoxJS(true).
                this.NewIconJS(("default.asp?pg=pgEditHoliday&amp;pgBack=" + (this.UnicodeClean(pgBack) + ("&amp;ixHoliday=-1&amp;ixPerson=" + ixPerson))), this.ShowEditPaneJS("HolidayTable", sNewVacation, null, null, "\'newholiday\'", this.sCheckBoxJS(true)));
                this.Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td colspan=\"4\">\r\n\t\t\t\t\t\t" +
                        "<a href=\"default.asp?pg=pgEditHoliday&amp;pgBack=");
                this.Response.Write(this.UnicodeClean(pgBack));
                this.Response.Write("&amp;ixHoliday=-1&amp;ixPerson=");
                this.Response.Write(ixPerson);
                this.Response.Write("\" onclick=\"");
                this.Response.Write(this.ShowEditPaneJS("HolidayTable", sNewVacation, null, null, "\'newholiday\'", this.sCheckBoxJS(true)));
                this.Response.Write("\">\r\n\t\t\t\t\t\t\t\t");
                this.Response.Write(this.sIif(fVacation, FB_CREATE_NEW_VACATION, FB_CREATE_NEW_HOLIDAY));
                this.Response.Write("</a>\r\n\t\t\t\t\t</td>\r\n\t\t\t\t</tr>\r\n\t\t\t\t");
            }
            this.Response.Write("\r\n\t\t</tbody>\r\n\t\t");
            this.EditableTableBodyEnd();
        }

        /// <summary>
        /// Returns script source for an anonymous function that calls setAllDayCB with
        /// SerializeBool(fCheck); the text is handed to ShowEditPaneJS as a callback when the edit
        /// pane opens.
        /// </summary>
        internal string sCheckBoxJS(bool fCheck) {
            string jsFn = null;

            jsFn = ("function() { setAllDayCB( " 
                        + (this.SerializeBool(fCheck) + " );}"));
            return jsFn;
        }
        
        /// <summary>
        /// Builds the same callback, with the flag taken from DayStartAndEnd(dtStart, dtEnd).
        /// </summary>
        internal string sCheckBoxJsByDate(System.DateTime dtStart, System.DateTime dtEnd) {
            string jsFn = null;
            
            jsFn = this.sCheckBoxJS(this.DayStartAndEnd(dtStart, dtEnd));
            return jsFn;
        }
    }
}
