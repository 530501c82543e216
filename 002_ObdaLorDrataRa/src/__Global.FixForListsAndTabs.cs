/*
 * Writes HTML form controls straight into the response: single-select lists of fix-fors,
 * priorities, time frames, due dates and half-hour times; a checkbox table for picking several
 * fix-fors; script calls that link drop-downs on the client; and the pieces of a tab strip.
 * Record-set rows become options or table rows inside a `while (!rs.EOF)` loop. Each loop advances
 * with `MoveNext` and ends with `CloseRS`. Both fix-for lists read from `DlgListOfFixForsSource`
 * and use the same project filter and the same project-name prefix rule, and the multi list hands
 * each row to `DlgMultiListOfFixForsRow`. The tab helpers only write opening or closing tags, so
 * every Begin call must be paired with its End call in nesting order for the markup to balance.
 */
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using ADO = Wasabi.Runtime.ADO;
namespace ObdaLor.DrataRa {
    internal partial class __Global : GlobalBase {
        /// <summary>
        /// Label text written as visible option, header or fallback text by the controls below;
        /// `FB_NOJS_TAB` is a template that `TabDetailBegin` fills with a pane's own text through
        /// `Swap1`.
        /// </summary>
        public string FB_ANY_TIME;
        public string FB_DATE;
        public string FB_LAST_MONTH;
        public string FB_LAST_WEEK;
        public string FB_LAST_YEAR;
        public string FB_LAST2_MONTHS;
        public string FB_LAST3_MONTHS;
        public string FB_LAST6_MONTHS;
        public string FB_NEXT_MONTH;
        public string FB_NEXT_WEEK;
        public string FB_NEXT_YEAR;
        public string FB_NEXT2_MONTHS;
        public string FB_NEXT2_WEEKS;
        public string FB_NEXT3_DAYS;
        public string FB_NEXT3_MONTHS;
        public string FB_NEXT6_MONTHS;
        public string FB_NOJS_TAB;
        public string FB_PAST_DUE;
        public string FB_TODAY;
        public string FB_TODAY_OR_TOMORROW;
        public string FB_YESTERDAY_OR_TODAY;
        
        /// <summary>
        /// Writes one `ixFixFor` drop-down. The order is an optional "no change" option (value 0),
        /// then an optional wildcard option (value -1), then one option per fix-for row that passes
        /// the project filter. The option whose id equals `ixFixFor` is marked selected. Optional
        /// arguments default to no tab index, to showing project names only when no project filter
        /// is set, and to enabled.
        /// </summary>
        [CodeGenerator("Cacheable", "FixFor")]
        [Picture()]
        [UseAlias()]
        [ExecuteAnywhere()]
        internal void RawDlgListOfFixFors(int ixFixFor, string sWildcard, bool bNoChange, bool fIncludeInactive, int ixProject, string sClass, int dx, [Optional()] string sTabIndex, [Optional()] bool? fShowProject, [Optional()] bool? fDisabled) {
            ADO.RecordSet rs = null;
            string sDisplayName = null;
            // `sTabIndex` is written verbatim inside the tag, so callers pass a whole attribute
            // text or nothing at all.
            if ((null == sTabIndex)) {
                sTabIndex = "";
            }
            // With no explicit choice, a project filter hides the project prefix and no filter
            // shows it. For example, `ixProject` 0 gives true and every option becomes "Project:
            // name", while `ixProject` 5 gives false.
            if ((false == fShowProject.HasValue)) {
                fShowProject = (ixProject <= 0);
            }
            if ((false == fDisabled.HasValue)) {
                fDisabled = false;
            }
            // The current `ixFixFor` is handed to the query as well as being used below to pick
            // the selected option.
            rs = this.DlgListOfFixForsSource(fIncludeInactive, ixFixFor);
            this.Response.Write("<select name=\"ixFixFor\" id=\"ixFixFor\" table=\"FixFor\" size=\"1\" fIncludeDeleted=\"");
            // The `fIncludeDeleted` attribute becomes "true" when inactive fix-fors are listed,
            // and an empty string otherwise.
            this.Response.Write(sIif(fIncludeInactive, "true", ""));
            this.Response.Write("\" ");
            this.Response.Write(this.DisabledIfTrue(fDisabled.Value, "disabled"));
            this.Response.Write(" class=\"");
            this.Response.Write(sClass);
            this.Response.Write("\" fDeferDrop=\"1\" ");
            this.Response.Write(sTabIndex);
            // Any negative `dx` leaves the width to the stylesheet; for example, `dx` 200 writes
            // `style="width:200px"`.
            if ((dx > -1)) {
                this.Response.Write("style=\"width:");
                this.Response.Write(dx);
                this.Response.Write("px\"");
            }
            this.Response.Write(">");
            if (bNoChange) {
                this.Response.Write("<option value=\"0\">-- ");
                this.Response.Write(FB_NO_CHANGE);
                this.Response.Write(" --</option>");
            }
            // if a wildcard is specified, then add a wildcard entry
            if ((Strings.Len(sWildcard) > 0)) {
                this.Response.Write("<option value=\"-1\">-- ");
                this.Response.Write(sWildcard);
                this.Response.Write(" --</option>");
            }
            // scan all of the FixFors, displaying them in a drop-down
            while (!rs.EOF) {
                // A row is kept when there is no project filter, when its project matches the
                // filter, or when its project is null (a fix-for for all projects). For example,
                // with `ixProject` 3, rows for project 3 and null-project rows appear, and rows
                // for project 4 are skipped.
                if (((ixProject <= 0) 
                            || ((ixProject == NullToZero(rs["ixProject"])) 
                            || rs["ixProject"].IsNull))) {
                    this.Response.Write("<option ");
                    // Both ids are compared in their string forms, so the selected option is the
                    // one whose id text equals the requested id text.
                    this.Response.Write(SelectedIfSame(Conversion.CStr(ixFixFor), Conversion.CStr(((int)(rs["ixFixFor"].Value)))));
                    this.Response.Write(" value=\"");
                    this.Response.Write(((int)(rs["ixFixFor"].Value)));
                    this.Response.Write("\">");
                    if (fShowProject.Value) {
                        // Null-project rows get the shared "all projects" label as their prefix
                        // instead of a project name.
                        if (rs["ixProject"].IsNull) {
                            this.Response.Write(UnicodeClean((FB_ALL_PROJECTS + ": ")));
                        }
                        else {
                            this.Response.Write(UnicodeClean((((string)(rs["sProject"].Value)) + ": ")));
                        }
                    }
                    // The visible name comes from `DlgListOfFixForsName`, which combines the
                    // fix-for name with its date converted from UTC.
                    sDisplayName = this.DlgListOfFixForsName(rs);
                    this.Response.Write(UnicodeClean(sDisplayName));
                    this.Response.Write("</option>");
                }
                rs.MoveNext();
            }
            // The record set is closed before the select tag is finished, so it is released even
            // when no row passed the filter.
            CloseRS(ref rs);
            this.Response.Write("</select>");
            // The same `DLCL()` call follows every select that these helpers write.
            this.Response.Write("<script>DLCL();</script>");
        }
        /// <summary>
        /// Builds a fix-for's display text from its `sFixFor` name and its `dt` column. A null date
        /// is first turned into the invalid-date value by `NullToInvalidDate`, and
        /// `CTZFixForVersionFromUTC` then combines the two.
        /// </summary>
        internal string DlgListOfFixForsName(ADO.RecordSet rs) {
			return CTZFixForVersionFromUTC((string)(rs["sFixFor"].Value), NullToInvalidDate(rs["dt"]));
        }
        /// <summary>
        /// Shared row source for the single and multi fix-for lists, so both show the same rows in
        /// the order given by the fix-for query's default ordering.
        /// </summary>
        internal ADO.RecordSet DlgListOfFixForsSource(bool fIncludeInactive, int ixFixFor) {
            return CFixForList.ListAll(fIncludeInactive, ixFixFor, null, Database.Entity.CFixForQuery.DefaultOrderBy(null));
        }
        
        /// <summary>
        /// Writes the fix-fors as an editable table of checkboxes, one column each for name and
        /// date, so several can be chosen at once. `rgixFixFor` holds the ids, as strings, that
        /// start out checked. The project filter and prefix rule match `RawDlgListOfFixFors`, but
        /// project display cannot be overridden here, and -1 is passed to the source because there
        /// is no single current fix-for.
        /// </summary>
        [Picture()]
        [ExecuteAnywhere()]
        internal void DlgMultiListOfFixFors(string[] rgixFixFor, string sWildcard, bool fNoChange, bool fIncludeInactive, int ixProject, string sClass, int dx) {
            // initialize locals
            ADO.RecordSet rs = null;
            bool fShowProject;
            string sProject;
            string sFixFor;
            string sDate;
            // get our data
            rs = this.DlgListOfFixForsSource(fIncludeInactive, -1);
            // if there is no project, then the fixfor name needs to be prepended
            // with the project's name
            fShowProject = (ixProject <= 0);
            // write out a wrapper that will get blown away if javascript is enabled
            // and will be used as-is if javascript is disabled
            this.Response.Write("<span id=\"MultiListOfFixForsContainer\">");
            // write out the table body
            this.EditableTableBodyBegin("MultiListOfFixFors", null);
            // The header has a placeholder checkbox in the first column so that the header columns
            // line up with the checkbox column of each row.
            this.Response.Write("<thead>\r\n\t\t<tr>\r\n\t\t\t<th>\r\n\t\t\t<span class=\"DmloffCheckboxPlaceholder\">\r\n\t\t\t\t<input type=\"checkbox\" name=\"ignorePlaceholder\">\r\n\t\t\t\t</input>\r\n\t\t\t</span>\r\n\t\t\t</th>\r\n\t\t\t<th align=\"left\">");
            this.Response.Write(FB_FIX_FOR);
            this.Response.Write("</th>\r\n\t\t\t<th align=\"left\">");
            this.Response.Write(FB_DATE);
            this.Response.Write("</th>\r\n\t\t</tr>\r\n\t</thead>\r\n\r\n\t<tbody>");
            // write out default rows
            if (fNoChange) {
                // write out the "no change" field
                this.DlgMultiListOfFixForsRow(rgixFixFor, 0, "-- " + FB_NO_CHANGE + " --", "&nbsp;");
            }
            // if a wildcard is specified, then add a wildcard entry
            if ((Strings.Len(sWildcard) > 0)) {
                this.DlgMultiListOfFixForsRow(rgixFixFor, -1, "-- " + sWildcard + " --", "&nbsp;");
            }
            // scan all of the FixFors, displaying them as rows
            while (!rs.EOF) {
                if (((ixProject <= 0) 
                            || ((ixProject == NullToZero(rs["ixProject"])) 
                            || rs["ixProject"].IsNull))) {
                    // setup some variables
                    sProject = "";
                    if (fShowProject) {
                        if (rs["ixProject"].IsNull) {
                            // Text is cleaned here, before concatenation, because the row helper
                            // writes its display name and date exactly as given.
                            sProject = (UnicodeClean(FB_ALL_PROJECTS) + ": ");
                        }
                        else {
                            sProject = (UnicodeClean(((string)(rs["sProject"].Value))) + ": ");
                        }
                    }
                    // Only the bare `sFixFor` is shown in this column, because the date goes in
                    // its own column instead of being merged into the name.
                    sFixFor = UnicodeClean(((string)(rs["sFixFor"].Value)));
                    sDate = this.DlgMultiListOfFixForsDate(rs);
                    // An empty date becomes a non-breaking space, so the cell holds some content
                    // rather than nothing.
                    if ((Strings.Len(sDate) == 0)) {
                        sDate = "&nbsp;";
                    }
                    this.DlgMultiListOfFixForsRow(rgixFixFor, ((int)(rs["ixFixFor"].Value)), (sProject + sFixFor), sDate);
                }
                rs.MoveNext();
            }
            CloseRS(ref rs);
            this.Response.Write("</tbody>");
            this.EditableTableBodyEnd();
            this.Response.Write("</span>");
        }
        
        /// <summary>
        /// Formats a fix-for's date alone for the multi list's date column: a null `dt` becomes the
        /// invalid-date value, which is then converted from UTC by `CTZsDateForFixForFromUTC`.
        /// </summary>
        [AlsoExistsOnClient()]
        internal string DlgMultiListOfFixForsDate(ADO.RecordSet rs) {
			return CTZsDateForFixForFromUTC(NullToInvalidDate(rs["dt"]));
        }
        
        /// <summary>
        /// Writes one table row with a zebra class, a checkbox named `ixMultiFixFor` carrying the
        /// fix-for id, and two labels bound to that checkbox. The box is checked when `rgsixFixFor`
        /// contains the id as a string. Both strings are written raw, so callers must pass text
        /// that is already cleaned or is markup such as `&amp;nbsp;`.
        /// </summary>
        [ExecuteAnywhere()]
        internal void DlgMultiListOfFixForsRow(string[] rgsixFixFor, int ixFixFor, string sCleanDisplayName, string sCleanDate) {
            // initialize locals
            string sID;
            // For example, id -1 gives "ixMultiFixFor-1". Both labels point at this id, so
            // clicking the name or the date toggles the checkbox.
            sID = ("ixMultiFixFor" + ixFixFor);
            this.Response.Write("\r\n\t<tr ");
            this.Response.Write(this.ZebraClass(null));
            this.Response.Write(">\r\n\t\t<td>\r\n\t\t\t<input type=\"checkbox\" name=\"ixMultiFixFor\" value=\"");
            this.Response.Write(ixFixFor);
            this.Response.Write("\" ");
            this.Response.Write(this.CheckedIfContains(rgsixFixFor, Conversion.CStr(ixFixFor)));
            this.Response.Write(" id=\"");
            this.Response.Write(sID);
            this.Response.Write("\" />\r\n\t\t</td>\r\n\t\t<td>\r\n\t\t\t<label for=\"");
            this.Response.Write(sID);
            this.Response.Write("\">\r\n\t\t\t");
            this.Response.Write(sCleanDisplayName);
            this.Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t\t<td>\r\n\t\t\t<label for=\"");
            this.Response.Write(sID);
            this.Response.Write("\">\r\n\t\t\t");
            this.Response.Write(sCleanDate);
            this.Response.Write("\r\n\t\t\t</label>\r\n\t\t</td>\r\n\t</tr>\r\n\t");
        }
        
        /// <summary>
        /// Writes a fixed script for a form named `formWithProject`. Picking a client resets the
        /// department select, and picking a department resets the client select; both then call a
        /// page-level `groupChanged` with the chosen value. The script runs as soon as it is
        /// parsed, reapplying a group that is already selected, so it must be written after the
        /// form and its group selects.
        /// </summary>
        internal void DlgLinkGroupDropDown(bool bAllowWildcard, int ixProject) {
            this.Response.Write("\r\n\t<script language=\"JavaScript\" type=\"text/javascript\"> \r\n\t<!--\r\n\t\t// This will blank ixGroupDepartment and adjust Project.\r\n\t\tfunction groupClientChanged()\r\n\t\t{\r\n\t\t\tif (document.formWithProject.ixGroupDepartment)\r\n\t\t\t\tdocument.formWithProject.ixGroupDepartment.selectedIndex=0;\r\n\t\t\tif (document.formWithProject.ixGroupClient)\r\n\t\t\t\tgroupChanged(document.formWithProject.ixGroupClient.value);\r\n\t\t}\r\n\r\n\t\tfunction groupDepartmentChanged()\r\n\t\t{\r\n\t\t\tif (document.formWithProject.ixGroupClient != null)\r\n\t\t\t{\r\n\t\t\t\tdocument.formWithProject.ixGroupClient.selectedIndex=0;\r\n\t\t\t}\r\n\t\t\tgroupChanged(document.formWithProject.ixGroupDepartment.value);\r\n\t\t}\r\n\r\n\t\t// do navigation in case of back button 383\r\n\t\tif (document.formWithProject.ixGroupDepartment != null && 0 < document.formWithProject.ixGroupDepartment.options.selectedIndex)\r\n\t\t{\r\n\t\t\tgroupDepartmentChanged(document.formWithProject.ixGroupDepartment.options.selectedIndex);\r\n\t\t}\r\n\t\telse if (document.formWithProject.ixGroupClient != null)\r\n\t\t{\r\n\t\t\tgroupClientChanged(document.formWithProject.ixGroupClient.options.selectedIndex);\r\n\t\t}\r\n\t//--> \r\n\t</script>\r\n");
        }
        /// <summary>
        /// Does not render a drop-down here. It writes a call to the client function of the same
        /// name, with every argument serialized in a fixed order, so the order written must match
        /// that function's parameter list.
        /// </summary>
        internal void DlgLinkProjectDropDown(bool fAllowWildcard, int ixProject, int ixArea, int ixFixFor, bool fUsersDefault, bool fLinkAssignTo, bool fLinkFixFor, bool fAreaWildcardOnProjectChange) {
            // update certain values
            if (((ixArea <= 0) && fUsersDefault)) {
                if (this.IsAnyUser()) {
                    ixArea = this.GetMe().ixArea;
                }
            }
            // display our script
            this.Response.Write("<script language=\"JavaScript\" type=\"text/javascript\"> DlgLinkProjectDropDown(");
            this.Response.Write(this.EscapeForSerialization(fAllowWildcard));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(ixProject));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(ixArea));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(ixFixFor));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(fUsersDefault));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(fLinkAssignTo));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(fLinkFixFor));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(fAreaWildcardOnProjectChange));
            this.Response.Write("); </script>");
        }
        /// <summary>
        /// Like `DlgLinkProjectDropDown`, this only writes a client call to the function of the
        /// same name, with the serialized list options in positional order; the multi list itself
        /// is built on the client from these values.
        /// </summary>
        internal void DlgLinkMultiListOfFixFors(string sWildcard, bool fNoChange, bool fIncludeInactive, int ixProject, string sClass, int dx) {
            // display our script
            this.Response.Write("<script language=\"JavaScript\" type=\"text/javascript\"> DlgLinkMultiListOfFixFors(");
            this.Response.Write(this.EscapeForSerialization(sWildcard));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(fNoChange));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(fIncludeInactive));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(ixProject));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(sClass));
            this.Response.Write(", ");
            this.Response.Write(this.EscapeForSerialization(dx));
            this.Response.Write(");</script>");
        }
        
        /// <summary>
        /// Writes the `ixPriority` select: an optional "no change" option (value 0) and an optional
        /// wildcard option (value -1), followed by every priority from `ListPriorityOptions`. Width
        /// and onchange are added only when given; a negative `dx` or an empty `sOnChange` leaves
        /// them out.
        /// </summary>
        [ExecuteAnywhere()]
        internal void DlgListOfPriorities(int ixPriority, string sWildcard, bool fNoChange, string sClass, int dx, string sOnChange, [Optional()] string sTabIndex) {
            // assign our optionals
            if ((null == sTabIndex)) {
                sTabIndex = "";
            }
            // write out our select and default values
            this.Response.Write("<select name=\"ixPriority\" id=\"ixPriority\" table=\"Priority\" size=\"1\" class=\"");
            this.Response.Write(sClass);
            this.Response.Write("\" fDeferDrop=\"1\" ");
            this.Response.Write(sTabIndex);
            if ((dx > -1)) {
                this.Response.Write(" style=\"width:");
                this.Response.Write(dx);
                this.Response.Write("px\"");
            }
            if ((sOnChange != "")) {
                this.Response.Write(" onchange=\"");
                this.Response.Write(sOnChange);
                this.Response.Write("\" ");
            }
            this.Response.Write(">");
            if (fNoChange) {
                this.Response.Write("<option value=\"0\">-- ");
                this.Response.Write(FB_NO_CHANGE);
                this.Response.Write(" --</option>");
            }
            // if a wildcard is specified, then add a wildcard entry
            if ((Strings.Len(sWildcard) > 0)) {
                this.Response.Write("<option value=\"-1\">-- ");
                this.Response.Write(sWildcard);
                this.Response.Write(" --</option>");
            }
            // write out the priority options
            this.ListPriorityOptions(ixPriority);
            this.Response.Write("</select>");
            this.Response.Write("<script>DLCL();</script>");
        }
        /// <summary>
        /// Writes only option tags, one per row of `CPriorityList.ListNow()` on a fresh list
        /// instance, so the caller must open and close the select around it. Each label is built by
        /// `PriorityDisplay` from the priority's number and name. The selected option is the one
        /// whose id string equals `ixPriority`'s.
        /// </summary>
        internal void ListPriorityOptions(int ixPriority) {
            // initialize locals
            CPriorityList pl = null;
            ADO.RecordSet rs = null;
            // create our own list instance
            pl = new CPriorityList();
            rs = pl.ListNow();
            // scan all of the Priorities, displaying them in a drop-down
            while (!rs.EOF) {
                this.Response.Write("<option ");
                this.Response.Write(SelectedIfSame(Conversion.CStr(ixPriority), Conversion.CStr(((int)(rs["ixPriority"].Value)))));
                this.Response.Write(" value=\"");
                this.Response.Write(((int)(rs["ixPriority"].Value)));
                this.Response.Write("\"> ");
                this.Response.Write(UnicodeClean(PriorityDisplay(((int)(rs["ixPriority"].Value)), ((string)(rs["sPriority"].Value)))));
                this.Response.Write(" </option>");
                rs.MoveNext();
            }
            CloseRS(ref rs);
        }
        /// <summary>
        /// Writes a fixed filter select, with no id, of past time frames keyed by codes -1 to 7: -1
        /// means any time, 0 today, up to 7 for the last year. `nCurrentlySelected` marks the
        /// matching code. For example, 3 selects the last-month option, and a code outside -1..7
        /// marks none of them.
        /// </summary>
        internal void DlgListOfTimeFrames(int nCurrentlySelected, string sSelectName) {
            this.Response.Write("\r\n\t<select name=\"");
            this.Response.Write(sSelectName);
            this.Response.Write("\" \r\n\t        size=\"1\"\r\n\t        class=\"filter\"\r\n\t\t\tstyle=\"width:225px\">\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(-1)));
            this.Response.Write(" value=\"-1\">-- ");
            this.Response.Write(FB_ANY_TIME);
            this.Response.Write(" --</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(0)));
            this.Response.Write(" value=\"0\">");
            this.Response.Write(FB_TODAY);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(1)));
            this.Response.Write(" value=\"1\">");
            this.Response.Write(FB_YESTERDAY_OR_TODAY);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(2)));
            this.Response.Write(" value=\"2\">");
            this.Response.Write(FB_LAST_WEEK);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(3)));
            this.Response.Write(" value=\"3\">");
            this.Response.Write(FB_LAST_MONTH);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(4)));
            this.Response.Write(" value=\"4\">");
            this.Response.Write(FB_LAST2_MONTHS);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(5)));
            this.Response.Write(" value=\"5\">");
            this.Response.Write(FB_LAST3_MONTHS);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(6)));
            this.Response.Write(" value=\"6\">");
            this.Response.Write(FB_LAST6_MONTHS);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(7)));
            this.Response.Write(" value=\"7\">");
            this.Response.Write(FB_LAST_YEAR);
            this.Response.Write("</option>\r\n\t</select>");
            this.Response.Write("<script>DLCL();</script>\r\n");
        }
        /// <summary>
        /// Writes a fixed filter select of due-date ranges keyed by codes -1 to 10: -1 means any
        /// time, 0 past due, 1 today, up to 10 for the next year. Unlike the time-frame list, it
        /// also sets the id to `sSelectName`. For example, 4 selects the next-week option.
        /// </summary>
        internal void DlgListOfDueDates(int nCurrentlySelected, string sSelectName) {
            this.Response.Write("\r\n\t<select name=\"");
            this.Response.Write(sSelectName);
            this.Response.Write("\" \r\n\t        size=\"1\"\r\n\t        class=\"filter\"\r\n\t\t\tstyle=\"width:225px\" id=\"");
            this.Response.Write(sSelectName);
            this.Response.Write("\">\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(-1)));
            this.Response.Write(" value=\"-1\">-- ");
            this.Response.Write(FB_ANY_TIME);
            this.Response.Write(" --</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(0)));
            this.Response.Write(" value=\"0\">");
            this.Response.Write(FB_PAST_DUE);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(1)));
            this.Response.Write(" value=\"1\">");
            this.Response.Write(FB_TODAY);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(2)));
            this.Response.Write(" value=\"2\">");
            this.Response.Write(FB_TODAY_OR_TOMORROW);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(3)));
            this.Response.Write(" value=\"3\">");
            this.Response.Write(FB_NEXT3_DAYS);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(4)));
            this.Response.Write(" value=\"4\">");
            this.Response.Write(FB_NEXT_WEEK);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(5)));
            this.Response.Write(" value=\"5\">");
            this.Response.Write(FB_NEXT2_WEEKS);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(6)));
            this.Response.Write(" value=\"6\">");
            this.Response.Write(FB_NEXT_MONTH);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(7)));
            this.Response.Write(" value=\"7\">");
            this.Response.Write(FB_NEXT2_MONTHS);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(8)));
            this.Response.Write(" value=\"8\">");
            this.Response.Write(FB_NEXT3_MONTHS);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(9)));
            this.Response.Write(" value=\"9\">");
            this.Response.Write(FB_NEXT6_MONTHS);
            this.Response.Write("</option>\r\n\t\t<option ");
            this.Response.Write(SelectedIfSame(Conversion.CStr(nCurrentlySelected), Conversion.CStr(10)));
            this.Response.Write(" value=\"10\">");
            this.Response.Write(FB_NEXT_YEAR);
            this.Response.Write("</option>\r\n\t</select>");
            this.Response.Write("<script>DLCL();</script>\r\n");
        }
        
        /// <summary>
        /// Writes a select of times from 0 to 23.5 in half-hour steps, which gives 48 options. Each
        /// option's text and value come from `ConvertDoubleToTime`. The loop condition also allows
        /// a negative step counting down, but the step here is fixed at +0.5.
        /// </summary>
        [ExecuteAnywhere()]
        internal void DlgListOfHours(double ctznCurrentlySelected, string sSelectName, int ctznStartHour, string onClick, [Optional()] bool? fDropList) {
            // initialize locals
            double cdbl;
            double cdblEnd;
            double cdblInterval;
            double cdblHour;
            string sTime;
            bool fSelected;
            if ((false == fDropList.HasValue)) {
                fDropList = false;
            }
            this.Response.Write("\r\n\t<select name=\"");
            this.Response.Write(sSelectName);
            this.Response.Write("\" \r\n\t        size=\"1\"\r\n\t\t\tonkeydown=\"return handleListOfHoursKeydown(this, event)\"\r\n\t        class=\"filter ");
            // The "nodroplist" class is added unless the caller asks for a drop list.
            this.Response.Write(sIif(fDropList.Value, "", "nodroplist"));
            this.Response.Write("\"\r\n\t\t\tstyle=\"width:100px; border: 1px solid black;\" id=\"");
            this.Response.Write(sSelectName);
            this.Response.Write("\"\r\n\t\t\tonclick=\"");
            this.Response.Write(onClick);
            this.Response.Write("\">\r\n");
            cdbl = 0;
            cdblEnd = 23.5;
            cdblInterval = 0.5;
            cdblHour = cdbl;
            for (; ((cdblInterval >= 0) && (cdblHour <= cdblEnd)) || ((cdblInterval < 0) && (cdblHour >= cdblEnd)); cdblHour = (cdblHour + cdblInterval)) {
                sTime = this.ConvertDoubleToTime(cdblHour);
                // The match is exact double equality, which works because whole and half hours are
                // exactly representable. For example, 13.5 selects the 13.5 option, but 13.25
                // selects nothing.
                fSelected = (ctznCurrentlySelected == cdblHour);
                this.Response.Write("<option ");
                this.Response.Write(this.SelectedIfTrue(fSelected));
                this.Response.Write(" value=\"");
                this.Response.Write(sTime);
                this.Response.Write("\">");
                this.Response.Write(sTime);
                this.Response.Write("</option>");
            }
            // After the select, its name is registered with `theMgr.addNoHide` on the client.
            this.Response.Write("\r\n\t</select><script>DLCL();</script>\r\n\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t<!--\r\n\t\ttheMgr.addNoHide('");
            this.Response.Write(sSelectName);
            this.Response.Write("');\r\n\t//-->\r\n\t</script>\r\n");
        }
        
        /// <summary>
        /// Opens the `tabsBlock` container at `dx` pixels wide. When `sMarginTop` is not empty, it
        /// also adds a top margin; for example, "10px" writes `margin-top: 10px; `. The div stays
        /// open until `TabBlockEnd` closes it.
        /// </summary>
        internal void TabBlockBegin(string sDlg, int dx, [Optional()] string sMarginTop) {
            if ((null == sMarginTop)) {
                sMarginTop = "";
            }
            this.Response.Write("\r\n\t<div id=\"tabsBlock\" class=\"delimit\" style=\"width:");
            this.Response.Write(dx);
            this.Response.Write("px; ");
            this.Response.Write(sIif((Strings.Len(sMarginTop) > 0), ("margin-top: " + (sMarginTop + "; ")), ""));
            this.Response.Write("\">\r\n\t\r\n\t");
        }
        
        /// <summary>
        /// Closes the div opened by `TabBlockBegin`.
        /// </summary>
        internal void TabBlockEnd() {
            this.Response.Write("</div>");
        }
        
        /// <summary>
        /// Opens the `tabs` div and its list; `TabItem` entries go between this call and `TabEnd`.
        /// </summary>
        internal void TabBegin() {
            this.Response.Write("<div id=\"tabs\"><ul>");
        }
        
        /// <summary>
        /// Closes the list, adds a `clearFloat` div so the surrounding div encloses the tab items,
        /// and closes the `tabs` div.
        /// </summary>
        internal void TabEnd() {
            this.Response.Write("</ul><div id=\"clearFloat\"></div></div>");
        }
        
        /// <summary>
        /// Writes one tab as a list item. Its link `tab_sID` and its radio button `rdo_sID` both
        /// call `showTab(sDlg,'sID')` and then `sJSOnClick`. `sDlg` is written without quotes, so
        /// it must be a valid script expression, while `sID` is quoted. `fDisabled` sets the class
        /// on the item and the disabled attribute on the radio, and `fHidden` hides the whole item.
        /// </summary>
        internal void TabItem(string sDlg, string sID, string sTitle, string sName, string sValue, bool fChecked, [Optional()] bool? fDisabled, [Optional()] string sJSOnClick, [Optional()] bool? fHidden) {
            if ((false == fDisabled.HasValue)) {
                fDisabled = false;
            }
            if ((null == sJSOnClick)) {
                sJSOnClick = "";
            }
            if ((false == fHidden.HasValue)) {
                fHidden = false;
            }
            this.Response.Write("\r\n\t<li ");
            this.Response.Write(sIif(fDisabled.Value, "class=\"disabled\"", ""));
            this.Response.Write(" ");
            this.Response.Write(sIif(fHidden.Value, "style=\"display:none;\"", ""));
            this.Response.Write(">\r\n\t\t<div>\r\n\t\t<a id=\"tab_");
            this.Response.Write(sID);
            this.Response.Write("\" href=\"javascript:showTab(");
            this.Response.Write(sDlg);
            this.Response.Write(",'");
            this.Response.Write(sID);
            this.Response.Write("');");
            this.Response.Write(sJSOnClick);
            this.Response.Write("\">\r\n\t\t\t<input type=\"radio\" name=\"");
            this.Response.Write(sName);
            this.Response.Write("\" id=\"rdo_");
            this.Response.Write(sID);
            this.Response.Write("\" value=\"");
            this.Response.Write(sValue);
            this.Response.Write("\" ");
            this.Response.Write(this.CheckedIfTrue(fChecked));
            this.Response.Write(" ");
            this.Response.Write(this.DisabledIfTrue(fDisabled.Value, null));
            this.Response.Write("\r\n\t\t\t\tonclick=\"showTab(");
            this.Response.Write(sDlg);
            this.Response.Write(",'");
            this.Response.Write(sID);
            this.Response.Write("'); ");
            this.Response.Write(sJSOnClick);
            this.Response.Write("\"\r\n\t\t\t\t");
            // With no radio name, the radio is still written but hidden and squeezed to 1px, so
            // the tab works through its link alone.
            if ((Strings.Len(sName) == 0)) {
                this.Response.Write(" style=\"visibility: hidden; width: 1px; overflow: hidden; margin-left: 0; margin-right: 0;\" ");
            }
            this.Response.Write(" />\r\n\t\t\t<span>");
            this.Response.Write(sTitle);
            this.Response.Write("</span></a>\r\n\t\t</div>\r\n\t</li>\r\n");
        }
        
        /// <summary>
        /// Opens the pane `blk_sID` that belongs to the tab with the same `sID`, and writes a
        /// `nojs_sID` span holding `FB_NOJS_TAB` filled in with `sNoJSText` by `Swap1`. The pane
        /// stays open until `TabDetailEnd` closes it.
        /// </summary>
        internal void TabDetailBegin(string sID, string sNoJSText) {
            this.Response.Write("\r\n\t<div id=\"blk_");
            this.Response.Write(sID);
            this.Response.Write("\">\r\n\t\t<span id=\"nojs_");
            this.Response.Write(sID);
            this.Response.Write("\">");
            this.Response.Write(this.Swap1(FB_NOJS_TAB, sNoJSText));
            this.Response.Write("<br/></span>\r\n");
        }
        
        /// <summary>
        /// Closes the pane div opened by `TabDetailBegin`.
        /// </summary>
        internal void TabDetailEnd() {
            this.Response.Write("\r\n\t</div>\r\n");
        }
    }
}
