/*
 * Renders, straight to the response stream, two groups of settings-form HTML from the current
 * g_config values: database connection choices with two custom extra fields, and language, date
 * format and time zone pickers. Control names such as iConnectionType, sAccessFileName, sLocale
 * and sTimeZoneKey are the keys the browser posts back with the form. The FB_ fields supply the
 * visible text for headings, tips and option captions. Begin/End helper calls appear in nested
 * pairs around the literal HTML, and all output goes out in call order, so moving a write moves
 * where its markup lands.
 */
using System.Web;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa {
    internal partial class __Global : GlobalBase {
#line 1 "DrataRa/configuration.aspx"
#line 2 "DrataRa/configuration.aspx"
        /// <summary>
        /// Caption for the checkbox of each extra field; both Custom1 and Custom2 use this same
        /// text.
        /// </summary>
        public string FB_A_FIELD_NAMED;
#line 3 "DrataRa/configuration.aspx"
        /// <summary>
        /// Template passed to Swap1 with a brand name; it heads the DrataRa item when Kiln is
        /// enabled and also heads the Kiln item.
        /// </summary>
        public string FB_APP_ODBC_SOURCE;
#line 4 "DrataRa/configuration.aspx"
        /// <summary>
        /// Shown in place of the connection editors when AllowLocalMachineOnlySettings() is false.
        /// </summary>
        public string FB_DB_CONNECTION_STRING_EDIT_DISABLED;
#line 5 "DrataRa/configuration.aspx"
        public string FB_DEFAULT;
#line 6 "DrataRa/configuration.aspx"
        /// <summary>
        /// Caption of the option with value "0" in both persist selects.
        /// </summary>
        public string FB_EMPTY;
#line 7 "DrataRa/configuration.aspx"
        public string FB_EXTRA_FIELDS;
#line 8 "DrataRa/configuration.aspx"
        public string FB_KILN_ODBC_SOURCE_INFO;
#line 9 "DrataRa/configuration.aspx"
#line 10 "DrataRa/configuration.aspx"
        /// <summary>
        /// Caption of the "*" entry that heads the date format list.
        /// </summary>
        public string FB_LOCAL_DRATARA_DEFAULT;
#line 11 "DrataRa/configuration.aspx"
#line 12 "DrataRa/configuration.aspx"
        public string FB_LOCAL_SITE_DATE_FORMAT_TIP;
#line 13 "DrataRa/configuration.aspx"
        public string FB_LOCAL_SITE_LANGUAGE_TIP;
#line 14 "DrataRa/configuration.aspx"
        public string FB_MICROSOFT_ACCESS;
#line 15 "DrataRa/configuration.aspx"
        public string FB_MICROSOFT_ACCESS_TIP;
#line 16 "DrataRa/configuration.aspx"
        public string FB_ODBC;
#line 17 "DrataRa/configuration.aspx"
        public string FB_ODBC_SOURCE;
#line 18 "DrataRa/configuration.aspx"
        public string FB_ODBC_SOURCE_TIP;
#line 19 "DrataRa/configuration.aspx"
        /// <summary>
        /// Caption of the option with value "1" in both persist selects.
        /// </summary>
        public string FB_SAME_LAST_EDITED_CASE;
#line 20 "DrataRa/configuration.aspx"
        public string FB_SQL_SERVER;
#line 21 "DrataRa/configuration.aspx"
        public string FB_SQL_SERVER_TIP_1;
#line 22 "DrataRa/configuration.aspx"
        public string FB_SQL_SERVER_TIP_2;
#line 23 "DrataRa/configuration.aspx"
        /// <summary>
        /// Caption of the "*" entry that heads the time zone list.
        /// </summary>
        public string FB_TIME_ZONE_SERVER_DEFAULT;
#line 24 "DrataRa/configuration.aspx"
#line 25 "DrataRa/configuration.aspx"
        /// <summary>
        /// Template whose placeholder Swap1 fills with the server's time zone display name.
        /// </summary>
        public string FB_TIME_ZONE_SITE_SETTING_TIP;
#line 26 "DrataRa/configuration.aspx"
        public string FB_TOOLTIP;
#line 27 "DrataRa/configuration.aspx"
#line 31 "DrataRa/configuration.aspx"
        /// <summary>
        /// Writes the database item, an optional Kiln info item, and the extra-fields item, reading
        /// values from g_config and errDB.
        /// </summary>
        internal void RenderDBOptions(bool fInitial) {
#line 32 "DrataRa/configuration.aspx"
            // With Kiln enabled a separate Kiln item follows, so this heading names the DrataRa
            // brand; otherwise it uses the plain FB_ODBC_SOURCE label.
            DlgItemBegin((Apps().Kiln.IsEnabled() ? Swap1(FB_APP_ODBC_SOURCE, Apps().DrataRa.BrandName) : FB_ODBC_SOURCE) + ":");
            Response.Write("\r\n\t\t\t\t");
#line 33 "DrataRa/configuration.aspx"
            // The error text and its line break appear only when errDB has a length above zero.
            if (Strings.Len(errDB) > 0) {
                Response.Write("\r\n\t\t\t\t\t");
#line 34 "DrataRa/configuration.aspx"
                DlgEditError(errDB);
                Response.Write("\r\n\t\t\t\t\t<br />\r\n\t\t\t\t");
            }
            Response.Write("\r\n\t\t\t\t");
#line 36 "DrataRa/configuration.aspx"
            // Only here are connection editors written; on the other branch the item holds just an
            // instruction text, so none of the connection inputs are in the form.
            if (AllowLocalMachineOnlySettings()) {
                Response.Write("\r\n\t\t\t\t\t");
#line 37 "DrataRa/configuration.aspx"
                TabBlockBegin("odbc", 360);
                Response.Write("\r\n\t\t\t\t\t\t");
#line 38 "DrataRa/configuration.aspx"
                TabBegin();
                Response.Write("\r\n\t\t\t\t\t\t\t");
#line 39 "DrataRa/configuration.aspx"
                // The three tab items share group "odbc" and field iConnectionType, posting
                // "Access", "SQL" or "ODBC"; the last argument, from g_config, marks which one the
                // current configuration uses.
                TabItem("odbc", "access", FB_MICROSOFT_ACCESS, "iConnectionType", "Access", g_config.fAccess());
                Response.Write("\r\n\t\t\t\t\t\t\t");
#line 40 "DrataRa/configuration.aspx"
                TabItem("odbc", "sql", FB_SQL_SERVER, "iConnectionType", "SQL", g_config.fSQL());
                Response.Write("\r\n\t\t\t\t\t\t\t");
#line 41 "DrataRa/configuration.aspx"
                TabItem("odbc", "dsn", FB_ODBC, "iConnectionType", "ODBC", g_config.fODBC());
                Response.Write("\r\n\t\t\t\t\t\t");
#line 42 "DrataRa/configuration.aspx"
                TabEnd();
                Response.Write("\r\n\t\t\t\t\t\t\r\n\t\t\t\t\t\t");
#line 44 "DrataRa/configuration.aspx"
                // Each detail id ("access", "sql", "dsn") matches a TabItem id above and an entry
                // in the TabJS list below, so adding or renaming a connection type means changing
                // all three places together.
                TabDetailBegin("access", FB_MICROSOFT_ACCESS);
                Response.Write("\r\n\t\t\t\t\t\t\t");
#line 45 "DrataRa/configuration.aspx"
                DlgInstructionsWidthMargin(FB_MICROSOFT_ACCESS_TIP, 275, 5);
                Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"");
                Response.Write("\r\n\t\t\t\t\t\t\t\tname=\"sAccessFileName\" ");
                Response.Write("\r\n\t\t\t\t\t\t\t\tvalue=\"");
#line 49 "DrataRa/configuration.aspx"
                // The stored value sits inside a quoted value attribute, so it goes through
                // UnicodeClean; maxlength limits typed input to 128 characters on the client only.
                Response.Write(UnicodeClean(g_config.GetsAccessFile()));
                Response.Write("\"\r\n\t\t\t\t\t\t\t\tstyle=\"width:275px; margin-left:5px;\" ");
                Response.Write("\r\n\t\t\t\t\t\t\t\t/>\t\r\n\t\t\t\t\t\t");
#line 51 "DrataRa/configuration.aspx"
                TabDetailEnd();
                Response.Write("\r\n\t\t\t\t\t\t");
#line 52 "DrataRa/configuration.aspx"
                TabDetailBegin("sql", FB_SQL_SERVER);
                Response.Write("\r\n\t\t\t\t\t\t\t");
#line 53 "DrataRa/configuration.aspx"
                // SQL Server needs two values, a server name and a database name, each with its
                // own tip and input.
                DlgInstructionsWidthMargin(FB_SQL_SERVER_TIP_1, 275, 5);
                Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"");
                Response.Write("\r\n\t\t\t\t\t\t\t\tname=\"sSQLServerName\" ");
                Response.Write("\r\n\t\t\t\t\t\t\t\tvalue=\"");
#line 57 "DrataRa/configuration.aspx"
                Response.Write(UnicodeClean(g_config.sSQLServer()));
                Response.Write("\"");
                Response.Write("\r\n\t\t\t\t\t\t\t\tstyle=\"width:275px; margin-left:5px;\" ");
                Response.Write("\r\n\t\t\t\t\t\t\t\t />\t\r\n\t\t\t\t\t\t\t");
#line 58 "DrataRa/configuration.aspx"
                DlgInstructionsWidthMargin(FB_SQL_SERVER_TIP_2, 275, 5);
                Response.Write("\r\n\t\t\t\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\t\t\t\tclass=\"dlg dlgText\"");
                Response.Write("\r\n\t\t\t\t\t\t\t\tname=\"sSQLServerDatabase\" ");
                Response.Write("\r\n\t\t\t\t\t\t\t\tvalue=\"");
#line 62 "DrataRa/configuration.aspx"
                Response.Write(UnicodeClean(g_config.sSQLDatabase()));
                Response.Write("\"");
                Response.Write("\r\n\t\t\t\t\t\t\t\tstyle=\"width:275px; margin-left:5px;\" ");
                Response.Write("\r\n\t\t\t\t\t\t\t\t />\t\r\n\t\t\t\t\t\t");
#line 63 "DrataRa/configuration.aspx"
                TabDetailEnd();
                Response.Write("\r\n\t\t\t\t\t\t");
#line 64 "DrataRa/configuration.aspx"
                TabDetailBegin("dsn", FB_ODBC);
                Response.Write("\r\n\t\t\t\t\t\t\t");
#line 65 "DrataRa/configuration.aspx"
                DlgInstructionsWidthMargin(FB_ODBC_SOURCE_TIP, 275, 5);
                Response.Write("\r\n\t\t\t\t\t\t\t<textarea ");
                Response.Write("\r\n\t\t\t\t\t\t\t\tclass=\"dlg\"");
                Response.Write("\r\n\t\t\t\t\t\t\t\tname=\"sConnectionString\"");
                Response.Write("\r\n\t\t\t\t\t\t\t\trows=\"4\"");
                Response.Write("\r\n\t\t\t\t\t\t\t\tstyle=\"width:275px; margin-left:5px;\" ");
                Response.Write("\r\n\t\t\t\t\t\t\t\t >");
#line 71 "DrataRa/configuration.aspx"
                // Here the connection string is element content between textarea tags, not an
                // attribute value, and it goes through the textarea variant of the cleaning call.
                Response.Write(UnicodeCleanTextArea(g_config.sConnectionString));
                Response.Write("</textarea>\r\n\t\t\t\t\t\t");
#line 72 "DrataRa/configuration.aspx"
                TabDetailEnd();
                Response.Write("\r\n\t\t\t\t\t");
#line 73 "DrataRa/configuration.aspx"
                TabBlockEnd();
                Response.Write("\r\n\t\t\t\t\t");
#line 74 "DrataRa/configuration.aspx"
                // Called after TabBlockEnd with the same group name and the same ids as the tab
                // items and detail panels.
                TabJS("odbc", new string[] { "access", "sql", "dsn" });
                Response.Write("\r\n\t\t\t\t");
            } else {
                Response.Write("\r\n\t\t\t\t\t");
#line 76 "DrataRa/configuration.aspx"
                DlgInstructionsWidthMargin(FB_DB_CONNECTION_STRING_EDIT_DISABLED, 275, 5);
                Response.Write("\r\n\t\t\t\t");
            }
            Response.Write("\r\n\t\t\t");
#line 78 "DrataRa/configuration.aspx"
            DlgItemEnd();
#line 80 "DrataRa/configuration.aspx"
            // The Kiln item only shows an info text with a link and has no input, so nothing for
            // it is posted.
            if (Apps().Kiln.IsEnabled()) {
#line 81 "DrataRa/configuration.aspx"
                DlgItemBegin(Swap1(FB_APP_ODBC_SOURCE, Apps().Kiln.BrandName) + ":");
#line 82 "DrataRa/configuration.aspx"
                // InsertURL combines the info text with the support link given here.
                Response.Write(InsertURL(FB_KILN_ODBC_SOURCE_INFO, "http://support.example/questions/393/how-do-i-configure-kiln-for-my-server"));
                Response.Write("<br/>");
#line 83 "DrataRa/configuration.aspx"
                DlgItemEnd();
            }
#line 86 "DrataRa/configuration.aspx"
            // Two extra fields follow in blocks that differ only by the digit in their control
            // names and config members; editing one block has no effect on the other.
            DlgItemBegin(FB_EXTRA_FIELDS + ":");
            Response.Write("\r\n\t\t\t\t<input type=\"checkbox\"");
            // Browsers post an unchecked checkbox not at all, and a checked one as "1".
            Response.Write("\r\n\t\t\t\t\t   name=\"fCustom1Visible\"");
            Response.Write("\r\n\t\t\t\t\t   id=\"fCustom1Visible\"");
            Response.Write("\r\n\t\t\t\t\t   value=\"1\"");
            Response.Write("\r\n\t\t\t\t\t   class=\"dlg\"");
            Response.Write("\r\n\t\t\t\t\t   ");
#line 91 "DrataRa/configuration.aspx"
            Response.Write(CheckedIfTrue(g_config.fCustom1Visible));
            Response.Write(" />\r\n\t\t\t\t<label for=\"fCustom1Visible\">");
#line 92 "DrataRa/configuration.aspx"
            Response.Write(FB_A_FIELD_NAMED);
            Response.Write("</label>");
            Response.Write("\r\n\t\t\t\t<input type=\"text\"");
            Response.Write("\r\n\t\t\t\t\t   name=\"sCustom1\"");
            Response.Write("\r\n\t\t\t\t\t   id=\"sCustom1\"");
            Response.Write("\r\n\t\t\t\t\t   class=\"dlg dlgText\"");
            Response.Write("\r\n\t\t\t\t\t   value=\"");
#line 96 "DrataRa/configuration.aspx"
            Response.Write(UnicodeClean(g_config.sCustom1));
            Response.Write("\" /><br />\r\n\t\t\t\t");
#line 97 "DrataRa/configuration.aspx"
            Response.Write(FB_DEFAULT);
            Response.Write(":\r\n\t\t\t\t<select name=\"fCustom1Persist\" ");
            Response.Write("\r\n\t\t\t\t\t\tclass=\"dlg\"");
            Response.Write("\r\n\t\t\t\t\t\tsize=\"1\"");
            Response.Write("\r\n\t\t\t\t\t\tstyle=\"width:225px\">");
            Response.Write("\r\n\t\t\t\t\t<option ");
#line 100 "DrataRa/configuration.aspx"
            // Both sides are the string form of a bool, so the option whose flag matches
            // fCustom1Persist gets the selected mark: true selects the "1" option, false the "0"
            // option. The posted values are "1" and "0", not that string form.
            Response.Write(SelectedIfSame(Conversion.CStr(g_config.fCustom1Persist), Conversion.CStr(true)));
            Response.Write(" value=\"");
#line 100 "DrataRa/configuration.aspx"
            Response.Write("1");
            Response.Write("\">");
#line 100 "DrataRa/configuration.aspx"
            Response.Write(FB_SAME_LAST_EDITED_CASE);
            Response.Write("</option>");
            Response.Write("\r\n\t\t\t\t\t<option ");
#line 101 "DrataRa/configuration.aspx"
            Response.Write(SelectedIfSame(Conversion.CStr(g_config.fCustom1Persist), Conversion.CStr(false)));
            Response.Write(" value=\"");
#line 101 "DrataRa/configuration.aspx"
            Response.Write("0");
            Response.Write("\">");
#line 101 "DrataRa/configuration.aspx"
            Response.Write(FB_EMPTY);
            Response.Write("</option>");
            // The DLCL() script call comes right after every select this file writes.
            Response.Write("\r\n\t\t\t\t</select><script>DLCL();</script><br />");
            Response.Write("\r\n\t\t\t\t");
#line 103 "DrataRa/configuration.aspx"
            Response.Write(FB_TOOLTIP);
            Response.Write(":");
            // Free text stored as sCustom1Help; like the other text inputs, its value goes through
            // UnicodeClean.
            Response.Write("\r\n\t\t\t\t<input type=\"text\" class=\"dlg dlgText\" style=\"width:225px\" name=\"sCustom1Help\" value=\"");
#line 104 "DrataRa/configuration.aspx"
            Response.Write(UnicodeClean(g_config.sCustom1Help));
            Response.Write("\" />");
            Response.Write("\r\n\t\t\t\t<br /><br />");
            Response.Write("\r\n\t\t\t\t<input type=\"checkbox\"");
            Response.Write("\r\n\t\t\t\t\t   name=\"fCustom2Visible\"");
            Response.Write("\r\n\t\t\t\t\t   id=\"fCustom2Visible\"");
            Response.Write("\r\n\t\t\t\t\t   value=\"1\"");
            Response.Write("\r\n\t\t\t\t\t   class=\"dlg\"");
            Response.Write("\r\n\t\t\t\t\t   ");
#line 109 "DrataRa/configuration.aspx"
            // Same as the Custom1 block, reading the fCustom2Visible, sCustom2, fCustom2Persist
            // and sCustom2Help members.
            Response.Write(CheckedIfTrue(g_config.fCustom2Visible));
            Response.Write(" />");
            Response.Write("\r\n\t\t\t\t<label for=\"fCustom2Visible\">");
#line 110 "DrataRa/configuration.aspx"
            Response.Write(FB_A_FIELD_NAMED);
            Response.Write("</label>");
            Response.Write("\r\n\t\t\t\t<input type=\"text\"");
            Response.Write("\r\n\t\t\t\t\t   name=\"sCustom2\"");
            Response.Write("\r\n\t\t\t\t\t   id=\"sCustom2\"");
            Response.Write("\r\n\t\t\t\t\t   class=\"dlg dlgText\"");
            Response.Write("\r\n\t\t\t\t\t   value=\"");
#line 114 "DrataRa/configuration.aspx"
            Response.Write(UnicodeClean(g_config.sCustom2));
            Response.Write("\" /><br />\r\n\t\t\t\t");
#line 115 "DrataRa/configuration.aspx"
            Response.Write(FB_DEFAULT);
            Response.Write(":\r\n\t\t\t\t<select name=\"fCustom2Persist\" ");
            Response.Write("\r\n\t\t\t\t\t\tclass=\"dlg\"");
            Response.Write("\r\n\t\t\t\t\t\tsize=\"1\"");
            Response.Write("\r\n\t\t\t\t\t\tstyle=\"width:225px\">");
            Response.Write("\r\n\t\t\t\t\t<option ");
#line 118 "DrataRa/configuration.aspx"
            // As for Custom1: a true flag selects "1", a false one "0".
            Response.Write(SelectedIfSame(Conversion.CStr(g_config.fCustom2Persist), Conversion.CStr(true)));
            Response.Write(" value=\"");
#line 118 "DrataRa/configuration.aspx"
            Response.Write("1");
            Response.Write("\">");
#line 118 "DrataRa/configuration.aspx"
            Response.Write(FB_SAME_LAST_EDITED_CASE);
            Response.Write("</option>");
            Response.Write("\r\n\t\t\t\t\t<option ");
#line 119 "DrataRa/configuration.aspx"
            Response.Write(SelectedIfSame(Conversion.CStr(g_config.fCustom2Persist), Conversion.CStr(false)));
            Response.Write(" value=\"");
#line 119 "DrataRa/configuration.aspx"
            Response.Write("0");
            Response.Write("\">");
#line 119 "DrataRa/configuration.aspx"
            Response.Write(FB_EMPTY);
            Response.Write("</option>");
            Response.Write("\r\n\t\t\t\t</select><script>DLCL();</script><br />\t\t\t\t\t   \r\n\t\t\t\t");
#line 121 "DrataRa/configuration.aspx"
            Response.Write(FB_TOOLTIP);
            Response.Write(": <input type=\"text\" class=\"dlg dlgText\" style=\"width:225px\" name=\"sCustom2Help\" value=\"");
#line 121 "DrataRa/configuration.aspx"
            Response.Write(UnicodeClean(g_config.sCustom2Help));
            Response.Write("\" />");
            Response.Write("\r\n\t\t\t\t<br />");
            Response.Write("\r\n\t\t\t");
#line 123 "DrataRa/configuration.aspx"
            DlgItemEnd();
        }
#line 134 "DrataRa/configuration.aspx"
        /// <summary>
        /// Writes three items, a language select, a date format select and a time zone select, each
        /// preselecting the value held in g_config.
        /// </summary>
        internal void RenderLangOptions(bool fInitial) {
#line 136 "DrataRa/configuration.aspx"
            // Each of the three loops gets its own start, end and step variables, while the index
            // i is shared and reset before each loop.
            string[] sList;
#line 136 "DrataRa/configuration.aspx"
            string[] sCodeList;
#line 137 "DrataRa/configuration.aspx"
            string sLang;
#line 138 "DrataRa/configuration.aspx"
            int i;
#line 138 "DrataRa/configuration.aspx"
            int iStart;
#line 138 "DrataRa/configuration.aspx"
            int iEnd;
#line 138 "DrataRa/configuration.aspx"
            int iStep;
#line 138 "DrataRa/configuration.aspx"
            int iStart1;
#line 138 "DrataRa/configuration.aspx"
            int iEnd1;
#line 138 "DrataRa/configuration.aspx"
            int iStep1;
#line 138 "DrataRa/configuration.aspx"
            int iStart2;
#line 138 "DrataRa/configuration.aspx"
            int iEnd2;
#line 138 "DrataRa/configuration.aspx"
            int iStep2;
#line 138 "DrataRa/configuration.aspx"
            string[] sTimeZone;
#line 136 "DrataRa/configuration.aspx"
            // When DrataRa is not enabled, the language item is still rendered but given the
            // noDisplay class, so its select and current value stay part of the form.
            DlgItemBegin(FB_LOCAL_LANGUAGE + ":", null, null, null, null, Apps().DrataRa.IsEnabled() ? "" : "noDisplay");
            Response.Write("\r\n\t\t\t<select name=\"sLanguage\" ");
            Response.Write("\r\n\t\t\t\t\tsize=\"1\"");
            Response.Write("\r\n\t\t\t\t\tclass=\"dlg\"");
            Response.Write("\r\n\t\t\t\t\tstyle=\"width:300px\">");
            Response.Write("\r\n\t\t\t\t");
#line 141 "DrataRa/configuration.aspx"
            sList = g_config.GetLanguageList();
#line 141 "DrataRa/configuration.aspx"
            sCodeList = g_config.GetLanguageCodeList();
#line 142 "DrataRa/configuration.aspx"
            sLang = g_config.sLanguage;
#line 142 "DrataRa/configuration.aspx"
            // Only the local copy changes; g_config.sLanguage stays "*" and is never written here.
            if (sLang == "*") {
#line 142 "DrataRa/configuration.aspx"
                sLang = "en-US";
            }
#line 143 "DrataRa/configuration.aspx"
            // The loop runs from the lower bound through the upper bound inclusive and indexes
            // sCodeList with the same i, so the code list must have an entry for every index of
            // the display list.
            iStart = Information.LBound(sList);
#line 143 "DrataRa/configuration.aspx"
            iEnd = Information.UBound(sList);
#line 143 "DrataRa/configuration.aspx"
            iStep = 1;
#line 143 "DrataRa/configuration.aspx"
            i = iStart;
#line 143 "DrataRa/configuration.aspx"
            for (; !(i > iEnd); i += iStep) {
                Response.Write("\r\n\t\t\t\t\t\t<option ");
#line 145 "DrataRa/configuration.aspx"
                // The selected option is matched against sLang, so a stored "*" marks the en-US
                // option as selected.
                Response.Write(SelectedIfSame(Strings.LCase(sLang), sCodeList[i]));
                // The comparison above lowercases only the stored language: "en-US" becomes
                // "en-us", so an entry in the code list must be lowercase to be selected.
                Response.Write(" value=\"");
#line 146 "DrataRa/configuration.aspx"
                // The option value is the language code, while the visible text is the entry with
                // the same index in sList.
                Response.Write(sCodeList[i]);
                Response.Write("\">");
#line 146 "DrataRa/configuration.aspx"
                Response.Write(sList[i]);
                Response.Write("</option>");
                Response.Write("\r\n\t\t\t\t\t");
            }
            Response.Write("\r\n\t\t\t</select><script>DLCL();</script>");
            Response.Write("\r\n\t\t\t");
#line 148 "DrataRa/configuration.aspx"
            // Like the item's DlgItemBegin call, these instructions are written whether or not
            // DrataRa is enabled.
            DlgInstructionsNoWidth(FB_LOCAL_SITE_LANGUAGE_TIP);
            Response.Write("\r\n\r\n\t\t");
#line 149 "DrataRa/configuration.aspx"
            DlgItemEnd();
            Response.Write("\r\n\t\t\t\t\t\r\n\t\t\t");
#line 151 "DrataRa/configuration.aspx"
            DlgItemBegin(FB_LOCAL_DATE_FORMAT + ":");
            Response.Write("\r\n\r\n\t\t\t\t<select name=\"sLocale\" ");
            Response.Write("\r\n\t\t\t\t\t\tsize=\"1\"");
            Response.Write("\r\n\t\t\t\t\t\tclass=\"dlg\"");
            Response.Write("\r\n\t\t\t\t\t\tstyle=\"width:300px\">");
            Response.Write("\r\n\t\t\t\t\t<option ");
#line 156 "DrataRa/configuration.aspx"
            // Unlike the language select, sLocale is compared as stored, with no case change,
            // first against "*" and then against each code below.
            Response.Write(SelectedIfSame(g_config.sLocale, "*"));
            Response.Write(" value=\"*\">");
#line 156 "DrataRa/configuration.aspx"
            Response.Write(FB_LOCAL_DRATARA_DEFAULT);
            Response.Write("</option>");
            Response.Write("\r\n\t\t\t\t\t");
#line 158 "DrataRa/configuration.aspx"
            // The display list and code list are refilled into the same variables used by the
            // language loop, again paired by index.
            sList = g_config.GetLocaleList();
#line 160 "DrataRa/configuration.aspx"
            sCodeList = g_config.GetLocaleCodeList();
#line 162 "DrataRa/configuration.aspx"
            iStart1 = Information.LBound(sList);
#line 162 "DrataRa/configuration.aspx"
            iEnd1 = Information.UBound(sList);
#line 162 "DrataRa/configuration.aspx"
            iStep1 = 1;
#line 162 "DrataRa/configuration.aspx"
            i = iStart1;
#line 162 "DrataRa/configuration.aspx"
            for (; !(i > iEnd1); i += iStep1) {
                Response.Write("\r\n\t\t\t\t\t\t\t<option ");
#line 164 "DrataRa/configuration.aspx"
                // If sLocale matches neither "*" nor any code, no option is marked, so the browser
                // shows the first entry, "*", and a save without changes would post "*".
                Response.Write(SelectedIfSame(g_config.sLocale, sCodeList[i]));
                Response.Write(" value=\"");
#line 165 "DrataRa/configuration.aspx"
                Response.Write(sCodeList[i]);
                Response.Write("\">");
#line 165 "DrataRa/configuration.aspx"
                Response.Write(sList[i]);
                Response.Write("</option>");
                Response.Write("\r\n\t\t\t\t\t\t");
            }
            Response.Write("\r\n\t\t\t\t</select><script>DLCL();</script>");
            Response.Write("\r\n\t\t\t");
#line 167 "DrataRa/configuration.aspx"
            DlgInstructionsNoWidth(FB_LOCAL_SITE_DATE_FORMAT_TIP);
            Response.Write("\r\n\t\t\t\t\r\n\t\t\t");
#line 168 "DrataRa/configuration.aspx"
            DlgItemEnd();
            Response.Write("\r\n\r\n\t\t\t");
#line 170 "DrataRa/configuration.aspx"
            DlgItemBegin(FB_TIME_ZONE_SETTING + ":");
            Response.Write("\r\n\t\t\t");
            Response.Write("\r\n\t\t\t\t<select name=\"sTimeZoneKey\"");
            Response.Write("\r\n\t\t\t\t\t\tid=\"sTimeZoneKey\"");
            Response.Write("\r\n\t\t\t\t\t\tsize=\"1\"");
            Response.Write("\r\n\t\t\t\t\t\tclass=\"dlg\"");
            Response.Write("\r\n\t\t\t\t\t\tstyle=\"width:300px\">");
            Response.Write("\r\n\t\t\t\t\t<option ");
#line 177 "DrataRa/configuration.aspx"
            Response.Write(SelectedIfSame(g_config.sTimeZoneKey, "*"));
            Response.Write(" value=\"*\">");
#line 177 "DrataRa/configuration.aspx"
            Response.Write(FB_TIME_ZONE_SERVER_DEFAULT);
            Response.Write("</option>");
            Response.Write("\r\n\t\t\t\t\t");
#line 179 "DrataRa/configuration.aspx"
            // One array supplies both the option values and, through GetTimeZoneDisplayName, their
            // visible text.
            sTimeZone = ListTimeZones();
#line 181 "DrataRa/configuration.aspx"
            iStart2 = Information.LBound(sTimeZone);
#line 181 "DrataRa/configuration.aspx"
            iEnd2 = Information.UBound(sTimeZone);
#line 181 "DrataRa/configuration.aspx"
            iStep2 = 1;
#line 181 "DrataRa/configuration.aspx"
            i = iStart2;
#line 181 "DrataRa/configuration.aspx"
            for (; !(i > iEnd2); i += iStep2) {
                Response.Write("\r\n\t\t\t\t\t\t\t<option ");
#line 183 "DrataRa/configuration.aspx"
                // The key is compared exactly; a stored key missing from ListTimeZones leaves no
                // option marked, so the "*" server default entry shows first and a save without
                // changes posts "*".
                Response.Write(SelectedIfSame(g_config.sTimeZoneKey, sTimeZone[i]));
                Response.Write(" value=\"");
#line 184 "DrataRa/configuration.aspx"
                Response.Write(sTimeZone[i]);
                Response.Write("\">");
#line 184 "DrataRa/configuration.aspx"
                Response.Write(GetTimeZoneDisplayName(sTimeZone[i]));
                Response.Write("</option>");
                Response.Write("\r\n\t\t\t\t\t\t");
            }
            Response.Write("\r\n\t\t\t\t</select><script>DLCL();</script>");
            Response.Write("\r\n\t\t\t\t");
#line 188 "DrataRa/configuration.aspx"
            // The tip names the server's own time zone, which is what the "*" choice stands for in
            // this list.
            DlgInstructionsNoWidth(Swap1(FB_TIME_ZONE_SITE_SETTING_TIP, GetServerTimeZoneDisplayName()));
            Response.Write("\r\n\t\t\t");
            Response.Write("\r\n\t\t\t");
#line 190 "DrataRa/configuration.aspx"
            DlgItemEnd();
        }
    }
}
