/*
 * Renders parts of a case page as HTML and inline JavaScript written straight to Response: the
 * duplicate-of field, the source-control check-in count and popup, scout reporting settings, due
 * date, tags, the discussion group link, related items and the estimate and elapsed-hours block.
 * Most methods take a view string and branch on "View" for read-only text and "Edit" for form
 * inputs. The shared flag gfMultipleBugs makes the check-in, relation and estimate renderers write
 * nothing. Estimates pass from BugViewEstimateRow to BugViewEstimateInfo, which gathers the
 * numbers and renders BugViewEstimateInfoImpl through Response.PictureOf, and then to the hour-row
 * helpers that end in BugViewEstimateHourRow. BugViewCVSInfo likewise captures BugViewCVSPopup's
 * output and embeds it in script, unless the check-in count is too large.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
    using DateTime = System.DateTime;
    internal partial class __Global : Wasabi.Runtime.GlobalBase
    {
        /// <summary>
        /// When true, BugViewCVSInfo, BugViewRelationInfo and BugViewEstimateInfoImpl return before
        /// writing anything.
        /// </summary>
        public bool gfMultipleBugs;
        /// <summary>
        /// FB_1_CHECKIN is used when the count is exactly 1; FB_X_CHECKINS is used for any other
        /// count, with the number put in through Swap1.
        /// </summary>
        public string FB_1_CHECKIN;
        public string FB_CHECKINS;
        public string FB_CONTINUE_REPORTS;
        public string FB_CURRENT;
        public string FB_CVS_LOG_DIFFS;
        public string FB_CVS_LOG_TITLE;
        public string FB_ELAPSED;
        public string FB_ELLIPSES;
        public string FB_ESTIMATE_INCLUDING_SUBCASES;
        public string FB_ESTIMATE_THIS_CASE_ONLY;
        public string FB_NUMBER_OF_OCCURRENCES;
        public string FB_ORIGINAL;
        public string FB_OTHER_ELAPSED;
        /// <summary>
        /// FB_SCOUT_MESSAGE and FB_SCOUT_WILL label the message and stop-reporting fields in
        /// BugViewBugScountDraw.
        /// </summary>
        public string FB_SCOUT_MESSAGE;
        public string FB_SCOUT_WILL;
        public string FB_STOP_REPORTS;
        public string FB_TIMESHEET_ELAPSED;
        public string FB_X_CHECKINS;

        /// <summary>
        /// Has two modes: with fOnlyJSInfo it writes only a bare object literal describing
        /// oOriginal; otherwise it draws the duplicate-of field in the form that
        /// oViewMap["duplicatesOf"] selects, then a script block.
        /// </summary>
        [ExecuteAnywhere]
        [Picture]
        internal void BugViewDuplicatesOfRowDraw(Wasabi.Runtime.WasabiDictionary<string> oViewMap, CBug oOriginal, int ixOriginal, bool fLoaded, int ixBugEventLatest, int ixBugEventLastView, bool fServer, bool fOnlyJSInfo)
        {
            string s = null;

            // Its values come from oOriginal's own fields, not from the ixOriginal and event
            // parameters; when not loaded, only ixBug is written.
            if (fOnlyJSInfo)
            {
                if (fLoaded)
                {
                    Response.Write("{fLoaded:true,ixBug:");
                    Response.Write(oOriginal.ixBug);
                    Response.Write(",ixBugEventLatest:");
                    Response.Write(oOriginal.ixBugEventLatest);
                    Response.Write(",ixBugEventLastView:");
                    Response.Write(oOriginal.ixBugEventLastView);
                    Response.Write("}");
                }
                else
                {
                    Response.Write("{fLoaded:false,ixBug:");
                    Response.Write(oOriginal.ixBug);
                    Response.Write("}");
                }

                return;
            }

            // Nothing is written when ixOriginal is 0, unless the mode is "Resolve". For example,
            // 0 with "Edit" writes nothing, while 0 with "Resolve" still draws an empty search
            // box.
            if ((((ixOriginal == 0 || Conversion.CStr(ixOriginal) == "") && oViewMap["duplicatesOf"] != "Resolve")) == false)
            {
                // are we just picking up a number from a predecessor case?

                if (oViewMap["duplicatesOf"] == "Edit" || oViewMap["duplicatesOf"] == "Resolve")
                {
                    // A number that is not positive is shown as a blank box; for example,
                    // ixOriginal -1 gives s = "".
                    s = Convert.ToString(ixOriginal);
                    if (Convert.ToBoolean(ixOriginal > 0) == false)
                    {
                        s = "";
                    }

                    Response.Write("<br>");
                    // The search box uses the BugTop tab-index area, so it falls in the tab order
                    // of the top of the case form.
                    DlgBugSearchTextBox("sDuplicatesEdit", "sDuplicates", s, GetTabIndex(UI.TabIndexArea.BugTop), null);
                }
                else
                {
                    // Any other mode shows the number read-only. It is a link only when loaded,
                    // and the link gets the event indices so BugLink can use the latest and
                    // last-viewed events.
                    if (ixOriginal > 0)
                    {
                        // show number of case, linkified

                        if (fLoaded)
                        {
                            Response.Write(BugLink("default.asp?" + ixOriginal, ixOriginal, Conversion.CStr(ixOriginal), ixBugEventLatest, ixBugEventLastView, null));
                        }
                        else
                        {
                            Response.Write(ixOriginal);
                        }
                    }
                    else
                    {
                        // Returning here skips the script block, so no goDup is set and
                        // statusChange is not called for a number that is not positive.
                        return;
                    }
                }

                // goDup is written only when fServer is set, but statusChange(null, true) runs
                // every time execution reaches this point.
                Response.Write("<script language=\"JavaScript\" type=\"text/javascript\"> ");
                if (fServer)
                {
                    if (fLoaded)
                    {
                        Response.Write("var goDup = {fLoaded:true,ixBug:");
                        Response.Write(oOriginal.ixBug);
                        Response.Write(",ixBugEventLatest:");
                        Response.Write(oOriginal.ixBugEventLatest);
                        Response.Write(",ixBugEventLastView:");
                        Response.Write(oOriginal.ixBugEventLastView);
                        Response.Write("}; ");
                    }
                    else
                    {
                        Response.Write("var goDup = {fLoaded:false,ixBug:");
                        Response.Write(oOriginal.ixBug);
                        Response.Write("}; ");
                    }
                }

                Response.Write("statusChange(null, true);</script>");
            }
        }

        /// <summary>
        /// Shows "N check-ins" as a link that opens a popup listing them, for a single positive
        /// case number.
        /// </summary>
        [Picture]
        internal void BugViewCVSInfo(string sCommand, string ixBug)
        {
            var oCVS = default(CCVS);
            var cCheckIns = default(int);
            var sCheckIns = default(string);
            var fTooBig = default(bool);
            var sPictureText = default(string);

            // Also returns for a case number that is not numeric, or that is zero or negative.
            if (gfMultipleBugs == true) return;

            if (OurIsNumeric(ixBug) == false) return;
            if (Conversion.CLng(ixBug) <= 0) return;

            oCVS = new CCVS();

            cCheckIns = oCVS.CountForBug(Conversion.CLng(ixBug));
            // The label is built before the zero check. For example, 1 gives FB_1_CHECKIN and 5
            // gives FB_X_CHECKINS with "5" swapped in; at 0 the method returns, so the label is
            // never written.
            sCheckIns = sIif(cCheckIns == 1, FB_1_CHECKIN, Swap1(FB_X_CHECKINS, Convert.ToString(cCheckIns)));

            if (cCheckIns == 0) return;

            Response.Write("<span id=\"cvsinfo\">");

            // The href goes to the full pgShowCVS page, while onclick opens the popup and returns
            // false to stop that navigation.
            Response.Write("<a class=\"dotted\" href=\"default.asp?pg=pgShowCVS&amp;ixBug=" + ixBug +
                            "\" id=\"cvsinfo\" onclick=\"showCvsPopup(); return false;\">" + sCheckIns + "</a>");

            // Above 2000 check-ins the popup HTML is not built at page time: the text shows
            // FB_LOADING and the list is fetched later.
            fTooBig = Convert.ToBoolean(cCheckIns > 2000);
            sPictureText = FB_LOADING;
            // PictureOf captures the HTML that BugViewCVSPopup would write and returns it as a
            // string, which is then quoted into the script below.
            if (fTooBig == false) sPictureText = Response.PictureOf(new Sub<string, string>(BugViewCVSPopup), sCommand, ixBug);

            // showCvsPopup creates the popup once and fills it with the prebuilt HTML.
            // fLoadingCvsPopup makes clicks do nothing while a fetch is in progress.
            Response.Write("<script language=\"JavaScript\" type=\"text/javascript\"> \r\n\t\tvar oCvsPopup = null;\r\n\t\tvar fLoadingCvsPopup = false;\r\n\t\tfunction showCvsPopup()\r\n\t\t{\r\n\t\t\tif (fLoadingCvsPopup) return;\r\n\t\t\t\r\n\t\t\tif (!oCvsPopup)\r\n\t\t\t{\r\n\t\t\t\toCvsPopup = FancyPopupManager.create(\"cvsPopup\");\r\n\t\t\t\toCvsPopup.oDiv.innerHTML = \"" + QuoteForJavaScript(sPictureText) + "\";\r\n\t\t\t\toCvsPopup.setWidth(600);\r\n");

            // In the large case, the emitted script sends a $.get for pgShowCVS and returns before
            // show, leaving cvsPopupResult to fill and display the popup.
            if ((Convert.ToBoolean(fTooBig)) == true)
            {
                Response.Write(
                  "\r\n\t\t\t\t$.get(sDefaultURI,\r\n\t\t\t\t      {\r\n\t\t\t\t      fAlaCarte:    1,\r\n\t\t\t\t      pg:           \"pgShowCVS\",\r\n\t\t\t\t      ixBug:        " + ixBug + "\r\n\t\t\t\t      },\r\n\t\t\t\t      cvsPopupResult);\r\n\t\t\t\tInfo.show(FB_LOADING);\r\n\t\t\t\tfLoadingCvsPopup = true;\r\n\t\t\t\treturn;\r\n");
            }

            // This closes the lazy-creation block. cvsPopupResult takes the sHTML element from the
            // XML response, shows the popup, scrolls the overflow div and clears the loading flag.
            Response.Write(
              "\r\n\t\t\t}\r\n\t\t\toCvsPopup.show(\"cvsinfo\", POPUP_POSITION_CENTER_SCREEN, true);\r\n\r\n\t\t\tautoScrollDiv(elById('idCVSOverflowDiv'), 300);\r\n\t\t}\r\n\t\t\r\n\t\tfunction cvsPopupResult(jXML) {\r\n\t\t\toCvsPopup.oDiv.innerHTML = $(\"sHTML\", jXML).text();\r\n\t\t\toCvsPopup.show(\"cvsinfo\", POPUP_POSITION_CENTER_SCREEN, true);\r\n\t\t\tautoScrollDiv(elById('idCVSOverflowDiv'), 300);\r\n\t\t\tInfo.hide();\r\n\t\t\tfLoadingCvsPopup = false;\r\n\t\t}\r\n\t</script>");

            Response.Write("</span>");
        }

        /// <summary>
        /// Lists a case's check-ins, with a heading per repository and a paragraph per file holding
        /// one diff link per revision. It depends on rows for the same repository and file being
        /// next to each other.
        /// </summary>
        [Picture]
        internal void BugViewCVSPopup(string sCommand, string sixBug)
        {
            var oCVS = default(CCVS);
            var rsChecking = default(RecordSet);
            var f = default(bool);
            var ixRepository = default(int);
            var ixRepoSoFar = default(int);
            var sFile = default(string);
            var sFileSoFar = default(string);
            var sDisplayFile = default(string);
            var c = default(int);

            // It renders only when sixBug counts as exactly one case.
            if (BugCount(sixBug) != 1) return;

            oCVS = new CCVS();

            rsChecking = oCVS.ListNowForBug(Conversion.CLng(sixBug));

            // With no rows, the record set is closed and nothing at all is written.
            if ((rsChecking.EOF) == true)
            {
                CloseRS(ref rsChecking);
                return;
            }

            Response.Write("<div id=\"cvsCheckins\">");
            // With "noclosebutton", both the scrolling wrapper and the Close button are left out;
            // f governs both.
            f = Convert.ToBoolean(sCommand == "noclosebutton");

            Response.Write("<h3>" + FB_CHECKINS + "</h3>");
            if ((f) == false)
            {
                // idCVSOverflowDiv is the element that the script from BugViewCVSInfo passes to
                // autoScrollDiv.
                Response.Write("<div style='max-width:800px;overflow-x:auto;margin-bottom:0.5em;'><div id='idCVSOverflowDiv' style='height:300px;overflow:auto;'>");
            }

            Response.Write("<p>");
            ixRepoSoFar = 0;
            sFileSoFar = "";

            while (!rsChecking.EOF)
            {
                ixRepository = Convert.ToInt32(rsChecking["ixRepository"].Value);
                sFile = (string)rsChecking["sFile"].Value;

                sDisplayFile = sFile;
                // Long paths are cut to the last 68 characters; for example, a 100-character path
                // shows as FB_ELLIPSES followed by its final 68 characters.
                c = 68;
                if (Wasabi.Runtime.Strings.Len(sDisplayFile) > c)
                {
                    sDisplayFile = FB_ELLIPSES + Strings.Right(sDisplayFile, c);
                }

                // A new repository writes a heading and resets sFileSoFar, so the same file name
                // in a second repository still starts a new paragraph.
                if ((ixRepository) != ixRepoSoFar)
                {
                    Response.Write("<h4>" + UnicodeClean((string)rsChecking["sRepositoryName"].Value) + "</h4>");

                    sFileSoFar = "";
                }

                // A new file opens a paragraph with a link to view the file and a revisions span,
                // left open for this row's and the following rows' diff links.
                if ((sFile) != sFileSoFar)
                {
                    Response.Write("<p><a href=\"" + GetSourceControlViewFileURL(sFile, (string)rsChecking["sPrev"].Value, (string)rsChecking["sNew"].Value, (string)rsChecking["sRepo"].Value, (string)rsChecking["sLogURL"].Value) + "\" title=\"" + FB_CVS_LOG_TITLE +
                                     "\" target=\"_blank\">" + UnicodeClean(sDisplayFile) + "</a>&nbsp;<span class=\"revisions\">");
                }

                // Every row, including the first for its file, adds a diff link labelled with its
                // sNew revision.
                Response.Write("<a href=\"" + GetSourceControlDiffFileURL((string)rsChecking["sFile"].Value, (string)rsChecking["sPrev"].Value, (string)rsChecking["sNew"].Value, (string)rsChecking["sRepo"].Value, (string)rsChecking["sDiffURL"].Value) + "\" title=\"" + FB_CVS_LOG_DIFFS +
                                 "\" target=\"_blank\">" + UnicodeClean((string)rsChecking["sNew"].Value) + "</a>&nbsp;");

                ixRepoSoFar = ixRepository;
                sFileSoFar = sFile;
                rsChecking.MoveNext();
                // Looking at the next row, the span and paragraph are closed only when the next
                // row changes file or repository. The last group is closed after the loop.
                if ((rsChecking.EOF) == false)
                {
                    if (((string)rsChecking["sFile"].Value == sFileSoFar && (int)rsChecking["ixRepository"].Value == ixRepository) == false)
                    {
                        Response.Write("</span></p>");
                    }
                }
            }

            CloseRS(ref rsChecking);

            Response.Write("</span></p>");
            if ((f) == false)
            {
                Response.Write("<span>&nbsp;</span>");
                Response.Write("</div></div>");
                Response.Write("<div style=\"text-align: right;\"><input type=\"button\" value=\"Close\" class=\"dlgButton\" onclick=\"oCvsPopup.hide();\" />");
            }

            Response.Write("</div>");
        }

        /// <summary>
        /// sBugs is a comma-separated list of cases. The method combines their scout settings into
        /// one message and one stop flag, marking them mixed when they differ.
        /// </summary>
        [Picture]
        internal void BugViewBugScoutInfo(string sView, string sBugs, [Optional] bool? fJSOnly)
        {
            var oScoutInfo = default(CBugScoutInfo);
            var rgCases = default(string[]);
            var fMixed = default(bool);
            var fStop = default(bool);
            var sMessage = default(string);
            var i = default(int);
            var cFirst = default(int);
            var cLast = default(int);
            var cStep = default(int);

            if (!fJSOnly.HasValue) fJSOnly = false;

            oScoutInfo = new CBugScoutInfo();

            rgCases = Strings.Split(sBugs, ",");

            fMixed = false;

            // Nothing is written when the list is empty or its first entry is not numeric; the
            // first case sets the baseline values.
            if (getCount(rgCases) == 0 || Information.IsNumeric(rgCases[0]) == false) return;

            oScoutInfo.Load(Conversion.CLng(rgCases[0]));

            fStop = oScoutInfo.fStopReporting;
            sMessage = oScoutInfo.sMessage;

            cFirst = Information.LBound(rgCases);
            cLast = Information.UBound(rgCases);
            cStep = 1;
            // The loop checks the first case again and skips entries that are not numeric. Any
            // case that is not available stops the method with no output. For example, "3,7" with
            // stop set on 3 but not on 7 gives fMixed true.
            for (i = cFirst; i <= cLast; i += cStep)
            {
                if (Information.IsNumeric(rgCases[i]) == true)
                {
                    oScoutInfo.Load(Conversion.CLng(rgCases[i]));
                    if (oScoutInfo.fAvailable == false) return;

                    if (fStop != oScoutInfo.fStopReporting) fMixed = true;
                    // Once the messages differ, sMessage becomes FB_VARIOUS, and the raw text is
                    // no longer shown.
                    if (sMessage != oScoutInfo.sMessage) sMessage = FB_VARIOUS;
                }
            }

            // A null fJSOnly was set to false above. In that case the full field rows are drawn
            // with fOnServer true, which also writes the goScout script; otherwise only the object
            // literal is written.
            if ((false == fJSOnly) == true)
            {
                BugViewBugScountDraw(sView, sMessage, fMixed, fStop, true);
            }
            else
            {
                BugViewBugScountDrawExtra(sView, sMessage, fMixed, fStop, true, fJSOnly.Value);
            }
        }

        /// <summary>
        /// Draws the occurrence count, the message and the stop-reporting fields. In "View" they
        /// are text; in "Edit" they are an input and a select.
        /// </summary>
        [Picture]
        [ExecuteAnywhere]
        internal void BugViewBugScountDraw(string sView, string sMessage, bool bReportingMixed, bool fStopReporting, bool fOnServer)
        {
            string s = null;
            var sElement = default(string);

            // The message is cleaned before it is placed in text or in the input's value
            // attribute.
            s = UnicodeClean(sMessage);

            if (sView == "Edit")
            {
                s = "<input id='sMessage' name='sMessage' maxlength='255' class='bugEditing dlgText' " + GetTabIndex(UI.TabIndexArea.BugLeft) + " value=\"" + s + "\" />";
            }

            if (sView == "View")
            {
                if (bReportingMixed == true)
                {
                    sElement = FB_VARIOUS;
                }
                else
                {
                    if (fStopReporting == true)
                    {
                        sElement = FB_STOP_REPORTS;
                    }
                    else
                    {
                        sElement = FB_CONTINUE_REPORTS;
                    }
                }
            }
            else
            {
                if (sView == "Edit")
                {
                    sElement = "<select id='fStopReporting' name='fStopReporting' class='bugEditing' " + GetTabIndex(UI.TabIndexArea.BugLeft) + ">";

                    // The option text is written as %1, %2 and %3 and replaced by Swap3 below. The
                    // mixed case puts a blank-valued option first and marks none as selected.
                    if (bReportingMixed == true)
                    {
                        sElement = sElement + "<option value=''>%1</option><option value='0'>%2</option><option value='1'>%3</option>";
                    }
                    else
                    {
                        // SelectedIfSame compares the string forms of the booleans, so the option
                        // that matches fStopReporting is preselected.
                        sElement = sElement + "<option value='0' " + SelectedIfSame(Convert.ToString(fStopReporting), Convert.ToString(false)) + ">%2</option>";
                        sElement = sElement + "<option value='1' " + SelectedIfSame(Convert.ToString(fStopReporting), Convert.ToString(true)) + ">%3</option>";
                    }

                    sElement = sElement + "</select>";
                    sElement = Swap3(sElement, FB_VARIOUS, FB_CONTINUE_REPORTS, FB_STOP_REPORTS);
                }
            }

            // For views other than "View" and "Edit", sElement stays null when passed to the
            // stop-reporting field below.
            BugViewFieldExplicit("", "", FB_NUMBER_OF_OCCURRENCES, "", goBug.c + 1);

            BugViewFieldExplicit("sMessage", "sMessage", FB_SCOUT_MESSAGE, "", s);
            BugViewFieldExplicit("fStopReporting", "fStopReporting", FB_SCOUT_WILL, "", sElement);

            // Server-side drawing also writes the goScout script so client code gets the same
            // values.
            if (fOnServer)
            {
                BugViewBugScountDrawExtra(sView, sMessage, bReportingMixed, fStopReporting, fOnServer, false);
            }
        }

        /// <summary>
        /// Writes a {sMessage, bReportingMixed, fStopReporting} object literal with each value
        /// passed through EscapeForSerialization. Unless fJSOnly is set, it is wrapped in a script
        /// that assigns it to goScout.
        /// </summary>
        internal void BugViewBugScountDrawExtra(string sView, string sMessage, bool bReportingMixed, bool fStopReporting, bool fOnServer, bool fJSOnly)
        {
            if ((fJSOnly) == false)
            {
                Response.Write("<script language=\"JavaScript\" type=\"text/javascript\"> var goScout = ");
            }

            Response.Write("{sMessage:" + EscapeForSerialization(sMessage) + ",bReportingMixed:" + EscapeForSerialization(bReportingMixed) + ",fStopReporting:" + EscapeForSerialization(fStopReporting) + "}");

            if ((fJSOnly) == false)
            {
                Response.Write("; </script>");
            }
        }

        /// <summary>
        /// "View" writes the due date converted from UTC and writes nothing for vbInvalidDate.
        /// "Edit" writes a date picker and a time picker that share the BugLeft tab index.
        /// </summary>
        [ExecuteAnywhere]
        [Picture]
        internal void BugViewDueDateInfo(string sView, DateTime dtDue)
        {
            if (sView == "View")
            {
                if (dtDue == Information.vbInvalidDate) return;
                Response.Write(CTZsDateFromUTC(dtDue));
            }
            else
            {
                if (sView == "Edit")
                {
                    ShowCalendar("sDueDate", "sDueTime", dtDue, false, "bugEditing", "", null, false, Conversion.CStr(GetIxTabIndex(UI.TabIndexArea.BugLeft)), Conversion.CStr(GetIxTabIndex(UI.TabIndexArea.BugLeft)));
                    Response.Write("<br />");
                    ShowTime("sDueTime", dtDue, "bugEditing", false, Conversion.CStr(GetIxTabIndex(UI.TabIndexArea.BugLeft)), Conversion.CStr(GetIxTabIndex(UI.TabIndexArea.BugLeft)));
                }
            }
        }

        [Picture]
        internal void BugViewTagsRow(string sView, string sBugs, CBug oBug)
        {
            // The widget is read-only only in "View". The extra attribute text is appended after
            // the tab-index attribute.
            TagWidget(oBug.ListTagsAsArrayFromRequestOrDB(), sView == "View", null, null, GetTabIndex(UI.TabIndexArea.BugLeft) + " fFillParentWidth=\"1\"");
        }

        /// <summary>
        /// Writes a link, labelled with the bracketed group name, to the thread for a discussion
        /// topic. Negative numbers, topics that fail to load and unreadable topics write nothing.
        /// </summary>
        [Picture]
        internal void BugViewDiscussGroupInfo(int ixDiscussTopic)
        {
            var oGroup = default(CDiscussGroup);
            var oTopic = default(CDiscussTopic);
            var ixTopicFirst = default(int);

            if (Information.IsNumeric(ixDiscussTopic) == false) return;
            if (ixDiscussTopic < 0) return;

            oGroup = new CDiscussGroup();
            oTopic = new CDiscussTopic();

            ixTopicFirst = ixDiscussTopic;

            if (oTopic.Load(ixDiscussTopic) == false || oTopic.IsReadable() == false) return;

            oGroup.Load(oTopic.ixDiscussGroup);
            Response.Write("<span id=\"sDiscussGroupInfo\">" + InsertURL("[" + UnicodeClean(oGroup.sFullName) + "]", GetThreadURL(oGroup, oTopic, null)) + "</span>");
        }

        /// <summary>
        /// Lists the items related to one case as comma-separated wiki or case links, hiding all
        /// after the tenth behind a "list all" toggle. fWrap, which defaults to true, adds the
        /// sBugRelationInfo span.
        /// </summary>
        [Picture]
        internal void BugViewRelationInfo(string ixBug, [Optional] bool? fWrap)
        {
            var rs = default(RecordSet);
            var fFirstOne = default(bool);
            var fDelayedRelations = default(bool);
            var cRelations = default(int);
            var cRelationMax = default(int);

            if (!fWrap.HasValue) fWrap = true;

            if (gfMultipleBugs == true) return;

            if (OurIsNumeric(ixBug) == false) return;
            if (Conversion.CLng(ixBug) <= 0) return;

            rs = CBugRelationList.ListRelationsTo(Conversion.CLng(ixBug));

            if (rs.EOF == false)
            {
                if (fWrap.Value == true) Response.Write("<span id=\"sBugRelationInfo\">");

                fFirstOne = true;
                fDelayedRelations = false;

                cRelations = 0;
                cRelationMax = 10; // constant for now

                while (!rs.EOF)
                {
                    // Wiki links leave fFirstOne as it is, so the first case link gets true even
                    // when wiki links come before it.
                    if (NullToZero(rs["ixWikiPageRel"]) > 0)
                    {
                        // wiki page link
                        Response.Write(WikiPageLinkFromRelationRS(rs));
                    }
                    else
                    {
                        // bug link
                        Response.Write(BugLinkFromRelationRS(rs, fFirstOne));

                        fFirstOne = false;
                    }

                    cRelations++;
                    rs.MoveNext();

                    // Separators go only between items. For example, with 12 relations, after the
                    // tenth the toggle and the hidden extraRelations span open, and items 11 and
                    // 12, with their preceding comma, are placed inside it.
                    if (rs.EOF == false)
                    {
                        if (cRelations == cRelationMax)
                        {
                            fDelayedRelations = true;

                            // toggleRelations shows the hidden span and hides the toggle; the
                            // link's tabindex of -1 keeps it out of keyboard tabbing.
                            Response.Write("<span id='extraRelationsToggle'><br />... " + InsertPropURL(FB_LIST_ALL, "javascript: toggleRelations();", "class='dotted' tabindex = \"-1\"") + "</span>" +
                                "<script language=\"JavaScript\" type=\"text/javascript\">\r\n" + "\t\t\t\t\t\tfunction toggleRelations()\r\n" + "\t\t\t\t\t\t{\r\n" + "\t\t\t\t\t\t\t$(\"#extraRelations\").show();\r\n" + "\t\t\t\t\t\t\t$(\"#extraRelationsToggle\").hide();\r\n" + "\t\t\t\t\t\t}\r\n" + "\t\t\t\t\t</script><span id=\"extraRelations\" style=\"display: none;\">");
                        }

                        Response.Write(", ");
                    }
                }

                // The hidden span is closed only if it was opened, which needs more than ten
                // relations.
                if (fDelayedRelations == true) Response.Write("</span>");
                if (fWrap.Value == true) Response.Write("</span>");
            }

            CloseRS(ref rs);
        }

        [Picture]
        [ExecuteAnywhere]
        internal void BugViewEstimateRow(string sView, CBug oBug, string sBugs)
        {
            // The idEstimateBlock span wraps the whole estimate field.
            Response.Write("<span id=\"idEstimateBlock\">");
            BugViewEstimateInfo(sView, oBug, sBugs);
            Response.Write("</span>");
        }

        [ExecuteAnywhere]
        [Picture]
        internal void BugViewEstimateInfo(string sView, CBug oBug, string sBugs)
        {
            var sLabel = default(string);
            var fEstLocked = default(bool);
            var hrsOrigEst = default(double);
            var hrsCurrEst = default(double);
            var hrsElapsed = default(double);
            var hrsElapsedExtra = default(double);
            var hrsRemaining = default(double);

            sLabel = FB_ESTIMATE;
            fEstLocked = oBug.fEstLocked;
            hrsOrigEst = (double)oBug.hrsOrigEst;
            hrsCurrEst = (double)oBug.hrsCurrEst;
            hrsElapsed = (double)oBug.hrsElapsed;
            hrsElapsedExtra = (double)oBug.hrsElapsedExtra;
            // Remaining time is clamped at zero; for example, current 5 and elapsed 8 give 0, not
            // -3.
            hrsRemaining = Convert.ToDouble(dblMax(0, (double)oBug.hrsCurrEst - (double)oBug.hrsElapsed));

            // "View" adds the descendants' sums and counts as locked if any descendant is locked.
            // For example, own current 4 plus a descendant sum of 6 shows 10, labelled as
            // including subcases when there are children.
            if (sView == "View")
            {
                fEstLocked = fEstLocked || oBug.fEstLockedDescendent;
                hrsOrigEst = Convert.ToDouble(hrsOrigEst + (double)oBug.hrsOrigEstDescendentSum);
                hrsCurrEst = Convert.ToDouble(hrsCurrEst + (double)oBug.hrsCurrEstDescendentSum);
                hrsElapsed = Convert.ToDouble(hrsElapsed + (double)oBug.hrsElapsedDescendentSum);
                hrsElapsedExtra = Convert.ToDouble(hrsElapsedExtra + (double)oBug.hrsElapsedExtraDescendentSum);
                hrsRemaining = Convert.ToDouble(hrsRemaining + (double)oBug.hrsRemainingDescendentSum);

                if (oBug.HasChildren)
                {
                    sLabel = FB_ESTIMATE_INCLUDING_SUBCASES;
                }
            }
            else
            {
                // "Edit" uses only this case's numbers, and when there are children the label says
                // so.
                if (sView == "Edit")
                {
                    if (oBug.HasChildren)
                    {
                        sLabel = FB_ESTIMATE_THIS_CASE_ONLY;
                    }
                }
            }

            // The Impl output is captured as a string and becomes the content of the field whose
            // id is hrsCurrEstNew.
            BugViewFieldExplicit("hrsCurrEstNew", "", sLabel, "", Response.PictureOf(new Sub<string, bool, double, double, double, double, double, string, bool>(BugViewEstimateInfoImpl), sView, fEstLocked, hrsOrigEst, hrsCurrEst, hrsElapsed, hrsElapsedExtra, hrsRemaining, sBugs, oBug.HasChildren));
        }

        /// <summary>
        /// Draws the hour rows. A locked estimate shows original, current, elapsed and remaining;
        /// an unlocked one shows only the current estimate, or its input when editing.
        /// </summary>
        [Picture]
        [ExecuteAnywhere]
        internal void BugViewEstimateInfoImpl(string sView, bool fEstLocked, double hrsOrigEst, double hrsCurrEst, double hrsElapsed, double hrsElapsedExtra,
            double hrsRemaining, string sBugs, bool fHasChildren)
        {
            var sURLOrigEst = default(string);
            var sURLCurrEst = default(string);
            var sURLElapsed = default(string);
            var sURLRemaining = default(string);
            var sJS = default(string);
            var sPrefixURLBreakdown = default(string);
            var fClickable = default(bool);

            if (gfMultipleBugs == true) return;

            if (sView == "View")
            {
                // In "View", with both original and current at zero, no rows are written.
                if (0 == hrsOrigEst && 0 == hrsCurrEst) return;

                // Breakdown links exist only when the case has children. Otherwise the URLs and
                // script stay null, and BugViewEstimateHourRow turns them into "" so the rows are
                // not links.
                if ((fHasChildren) == true)
                {
                    sPrefixURLBreakdown = "default.asp?pg=pgEstimateBreakdown&ixBug=" + sBugs;
                    sURLOrigEst = sPrefixURLBreakdown + "&sType=original";
                    sURLCurrEst = sPrefixURLBreakdown + "&sType=current";
                    sURLElapsed = sPrefixURLBreakdown + "&sType=elapsed";
                    sURLRemaining = sPrefixURLBreakdown + "&sType=remaining";

                    sJS = "return requestEstimateBreakdown(this);";
                }

                if (fEstLocked == true)
                {
                    BugViewEstimateHourRow(FB_ORIGINAL, hrsOrigEst, sURLOrigEst, sJS);
                    BugViewEstimateHourRow(FB_CURRENT, hrsCurrEst, sURLCurrEst, sJS);
                    // Elapsed equal to the extra hours means no timesheet part, so one row is
                    // shown. Extra at zero shows a timesheet-only row. Otherwise the total is
                    // followed by an indented split; for example, elapsed 10 and extra 4 show
                    // timesheet 6 and other 4.
                    if ((double)hrsElapsed == (double)hrsElapsedExtra)
                    {
                        BugViewEstimateHourRow(FB_ELAPSED, hrsElapsedExtra, sURLElapsed, sJS);
                    }
                    else
                    {
                        if ((double)hrsElapsedExtra == 0)
                        {
                            BugViewElapsedHourRow(hrsElapsed, sBugs);
                        }
                        else
                        {
                            BugViewEstimateHourRow(FB_ELAPSED, hrsElapsed, sURLElapsed, sJS);
                            Response.Write("<div style=\"margin-left:1em;\">");
                            BugViewElapsedHourRow((double)hrsElapsed - (double)hrsElapsedExtra, sBugs, FB_TIMESHEET_ELAPSED);
                            BugViewEstimateHourRow(FB_OTHER_ELAPSED, hrsElapsedExtra);
                            Response.Write("</div>");
                        }
                    }
                    BugViewRemainingHourRow(hrsRemaining, sURLRemaining, sJS);
                }
                else
                {
                    // An unlocked "View" shows only a positive current estimate, with no label.
                    if ((double)hrsCurrEst > 0)
                    {
                        BugViewEstimateHourRow("", hrsCurrEst, sURLCurrEst, sJS);
                    }
                }
            }
            else
            {
                if (sView == "Edit")
                {
                    if (fEstLocked == true)
                    {
                        BugViewEstimateHourRow(FB_ORIGINAL, hrsOrigEst);
                        BugViewCurrentEdit(hrsCurrEst);
                        if ((double)hrsElapsed == (double)hrsElapsedExtra)
                        {
                            BugViewElapsedEdit(FB_ELAPSED, hrsElapsedExtra);
                        }
                        else
                        {
                            // When the extra hours are above zero, the elapsed total is plain text
                            // and the details div is visible. When they are zero, the total links
                            // to the timesheet, and clicking it toggles the hidden
                            // idEstimateDetails div instead of navigating.
                            fClickable = Convert.ToBoolean((double)hrsElapsedExtra > 0);
                            BugViewEstimateHourRow(FB_ELAPSED, hrsElapsed, sIif(fClickable, "", "default.asp?pg=pgBugTimesheet&amp;ixBug=" + sBugs), sIif(fClickable, "", "toggleVisibleById('idEstimateDetails'); return false;"));
                            Response.Write("<div style=\"display:" + sIif(fClickable, "", "none") + "; margin-left:1em;\" id=\"idEstimateDetails\">");
                            BugViewElapsedHourRow((double)hrsElapsed - (double)hrsElapsedExtra, sBugs, FB_TIMESHEET_ELAPSED);
                            BugViewElapsedEdit(FB_OTHER_ELAPSED, hrsElapsedExtra);
                            Response.Write("</div>");
                        }
                        BugViewRemainingHourRow(hrsRemaining);
                    }
                    else
                    {
                        BugViewCurrentEdit(hrsCurrEst);
                        // With no estimate locked, the elapsed-extra input appears only once a
                        // positive current estimate exists.
                        if (hrsCurrEst > 0) BugViewElapsedEdit(FB_ELAPSED, hrsElapsedExtra);
                    }
                }
            }
        }

        [Picture]
        [ExecuteAnywhere]
        internal void BugViewCurrentEdit(double hrsCurrEst)
        {
            BugViewEditHrs(FB_CURRENT, "hrsCurrEst", hrsCurrEst);
        }

        [ExecuteAnywhere]
        [Picture]
        internal void BugViewElapsedEdit(string sLabel, double hrsElapsedExtra)
        {
            BugViewEditHrs(sLabel, "hrsElapsedExtra", hrsElapsedExtra);
        }

        [Picture]
        [ExecuteAnywhere]
        internal void BugViewEditHrs(string sLabel, string sId, double hrs)
        {
            var sNamePlusNew = default(string);

            // The input name adds "New" to the id, so "hrsCurrEst" becomes "hrsCurrEstNew" and
            // "hrsElapsedExtra" becomes "hrsElapsedExtraNew"; SFromHoursOrBlank supplies the
            // value.
            sNamePlusNew = sId + "New";

            Response.Write(sLabel + ": <div class=\"wideInputWrapper\"><input type=\"text\" maxlength=\"40\" name=\"" + sNamePlusNew + "\" id=\"" + sNamePlusNew + "\" class=\"bugEditing dlgText\" " + GetTabIndex(UI.TabIndexArea.BugLeft) + " value=\"" + SFromHoursOrBlank(hrs) + "\" /></div>");
        }

        [ExecuteAnywhere]
        [Picture]
        internal void BugViewElapsedHourRow(double hrsElapsed, string sBugs, string sLabel = null)
        {
            // A null label falls back to FB_ELAPSED.
            if (sLabel == null) sLabel = FB_ELAPSED;

            // Only positive elapsed time links to the case's timesheet, through both an href and a
            // requestBugTimesheet onclick; zero is shown as plain text.
            if ((double)hrsElapsed > 0)
            {
                BugViewEstimateHourRow(sLabel, hrsElapsed, "default.asp?pg=pgBugTimesheet&amp;ixBug=" + sBugs, "return requestBugTimesheet(" + sBugs + ");");
            }
            else
            {
                BugViewEstimateHourRow(sLabel, hrsElapsed);
            }
        }

        [Picture]
        [ExecuteAnywhere]
        internal void BugViewRemainingHourRow(double hrsRemaining, string sURL = "", string sJS = "")
        {
            if (sURL == null) sURL = "";
            if (sJS == null) sJS = "";

            // Remaining time is clamped at zero again here, so callers may pass negatives; null
            // URL and script become "".
            BugViewEstimateHourRow(FB_REMAIN, dblMax(0, (double)hrsRemaining), sURL, sJS);
        }

        /// <summary>
        /// Writes one "label: hours" line as an anchor. The dotted class is added only when an href
        /// or onclick attribute exists, and an empty label drops the "label: " prefix.
        /// </summary>
        [ExecuteAnywhere]
        internal void BugViewEstimateHourRow(string sLabel, double hrs, string sURL = "", string sJS = "")
        {
            var sDisplayTotal = default(string);
            var sDisplay = default(string);
            var sAttrs = default(string);
            var sClass = default(string);
            var sPrefix = default(string);

            if (sURL == null) sURL = "";
            if (sJS == null) sJS = "";

            sDisplayTotal = SFromHours(hrs, true);
            sDisplay = SFromHours(hrs, false);

            sAttrs = AttrIfNotBlank("href", sURL) + AttrIfNotBlank("onclick", sJS);
            sClass = sIif(sAttrs != "", "class='dotted'", "");

            sPrefix = Strings.Len(sLabel) > 0 ? (sLabel + ": ") : "";

            // When the total form from SFromHours(hrs, true) differs from the plain form, the
            // plain form becomes the title tooltip; when they match, no title is written.
            if ((sDisplayTotal) != sDisplay)
            {
                Response.Write("<a " + sAttrs + " " + sClass + " title='" + sDisplay + "'>" + sPrefix + "<nobr>" + sDisplayTotal + "</nobr></a><br />");
            }
            else
            {
                Response.Write("<a " + sAttrs + " " + sClass + ">" + sPrefix + "<nobr>" + sDisplayTotal + "</nobr></a><br />");
            }
        }
    }
}
