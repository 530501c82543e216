/*
 * Renders the case list page and its header as HTML, writing directly to Response. ListBugs wraps
 * DoListBugs in a container div for a full page, and ListBugsAlaCarte puts the same body and a
 * list signature into named XML CDATA sections. DoListBugs lays out optional mini reports, writes
 * the header through ShowCurrentFilter, and then renders either the built-in list or the plugin
 * view whose name matches the filter's sView. ShowCurrentFilter turns the [Picture] methods into
 * strings through Response.PictureOf and passes them to ListHeader, which CommunityViewList also
 * calls directly. ExternalViewBugList lists cases by customer email or by community author.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.Plugins.Interfaces;
namespace ObdaLor.DrataRa
{
    using DateTime = System.DateTime;
    internal partial class __Global : GlobalBase
    {
        /// <summary>
        /// Display strings used by the renderers below. FB_ASSIGNED_TO_PERSON, FB_OCCURRENCES,
        /// FB_COMMUNITY_USER_OPENED_BY and FB_COMMUNITY_USER_NO_CASES are passed to Swap1 together
        /// with one value each: a person name, a count or the user's full name.
        /// </summary>
        public string FB_ASSIGNED_TO_PERSON;
        public string FB_BUG_INFO_TITLE;
        public string FB_COMMUNITY_USER_NO_CASES;
        public string FB_COMMUNITY_USER_OPENED_BY;
        public string FB_DATE_OPENED;
        public string FB_ESTIMATE;
        public string FB_FILTER;
        public string FB_FILTER_REFINE_FURTHER;
        public string FB_FIX_FOR_LC;
        public string FB_NO_ESTIMATE;
        public string FB_OCCURRENCES;
        public string FB_OPEN;
        public string FB_OPENED;
        public string FB_REMAIN;
        public string FB_SEARCH;
        public string FB_SWITCH_FILTER_TITLE;
        /// <summary>
        /// Writes one case as two divs. The first holds the optional bulk checkbox, the favorite
        /// toggle, the numbered title link and an occurrence count. The second holds category,
        /// project, area, open date, priority, and then either the closed status or the assignment,
        /// fix-for and estimate details. cBug is passed to SelectionManager.checkboxClick together
        /// with whether Shift was held.
        /// </summary>
        [Picture]
        internal void WriteBug(Hashtable data, int cBug)
        {
            // The checkbox starts disabled when g_fJS is false. DoListBugs queues enableBulk in
            // that same case, so the boxes are switched on once the DOM is ready.
            string sDisabled = null;
            sDisabled = "";
            if (!g_fJS)
            {
                sDisabled = "disabled=\"1\"";
            }
            Response.Write("\r\n\t<div class=\"bug\">\r\n\t\t");
            // The bulk checkbox is written only when g_fIE4 is set. Its bulk attribute carries
            // GetActionBits for this case, and its value carries the case number that bulk actions
            // read through ixBulkBug.
            if (g_fIE4)
            {
                Response.Write("\r\n\t\t<input type=\"checkbox\" ");
                Response.Write(sDisabled);
                Response.Write(" bulk=\"");
                Response.Write(GetActionBits(data, false));
                Response.Write("\" name=\"ixBulkBug\" value=\"");
                Response.Write(data["ixBug"]);
                Response.Write("\" onclick=\"updateBulkActions(); SelectionManager.checkboxClick(");
                Response.Write(cBug);
                Response.Write(", event.shiftKey);\" />\r\n\t\t");
            }
            Response.Write("\r\n\r\n\t\t");
            // CLng converts the case number, which the hashtable holds as an untyped object, to
            // the numeric id FavoriteToggleIcon needs. The other optional arguments are left at
            // their defaults.
            FavoriteToggleIcon(SEARCH_TYPE_BUG, Wasabi.Runtime.Conversion.CLng(data["ixBug"]), null, default(bool?), null);
            Response.Write("\r\n\t\t\r\n\t\t<span class=\"bugTitle\">\r\n\t\t<a href=\"default.asp?");
            Response.Write(data["ixBug"]);
            Response.Write("\" \r\n\t\t   class=\"");
            // The latest event id and the last-viewed event id are each turned from null to 0
            // before GetBugLinkClass compares them to pick the link's CSS class.
            Response.Write(GetBugLinkClass(Conversion.NullToZero(data["ixBugEventLatest"]), Conversion.NullToZero(data["ixBugEventLastView"])));
            Response.Write("\"\r\n\t\t   title=\"");
            Response.Write(FB_BUG_INFO_TITLE);
            Response.Write("\">\r\n\t\t\r\n\t\t\t\t");
            Response.Write(data["ixBug"]);
            Response.Write(". ");
            // The title is written through UnicodeClean, but the case number before it is written
            // raw from the data row.
            Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(data["sTitle"])));
            Response.Write("</a></span>\r\n\r\n\t\t");
            // The count c is shown only when it is numeric and above zero, and it is displayed as
            // c + 1. For example, c = 3 gives "4" in the occurrences text, while c = 0 or a null c
            // writes nothing.
            if (Information.IsNumeric(data["c"]))
            {
                Response.Write("\r\n\t\t\t");
                if (Wasabi.Runtime.Conversion.CLng(data["c"]) > 0)
                {
                    Response.Write("\r\n\t\t\t\t<span class=\"bugOccurrences\">\r\n\t\t\t\t\t&nbsp;");
                    Response.Write(Swap1(FB_OCCURRENCES, Wasabi.Runtime.Conversion.CStr(Wasabi.Runtime.Conversion.CLng(data["c"]) + 1)));
                    Response.Write("\r\n\t\t\t\t</span>\r\n\t\t\t");
                }
                Response.Write("\r\n\t\t");
            }
            Response.Write("\r\n\t</div>\r\n\r\n\t<div class=\"bugSmallPrint\">\r\n\t\t");
            CategoryIcon(Wasabi.Runtime.Conversion.CLng(data["ixCategory"]), "");
            Response.Write("\r\n\t\t");
            Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(data["sProject"])));
            Response.Write(" " + "\r\n\t\t- ");
            Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(data["sArea"])));
            Response.Write("\r\n\t\t- ");
            Response.Write(FB_OPENED + " ");
            Response.Write("\r\n\t\t");
            // NullToInvalidDate turns a missing dtOpened into the runtime's invalid-date marker,
            // so CTZsDateFromUTC always gets a date value to convert to the viewer's time zone.
            Response.Write(CTZsDateFromUTC(Conversion.NullToInvalidDate(data["dtOpened"])));
            Response.Write("\r\n\r\n\t\t<br />\r\n\r\n\t\t");
            Response.Write(UnicodeClean(PriorityDisplay(Wasabi.Runtime.Conversion.CLng(data["ixPriority"]), Wasabi.Runtime.Conversion.CStr(data["sPriority"]))));
            Response.Write("<br />\r\n\r\n\t\t");
            // fOpen of 0 marks a closed case, shown as the uppercased closed label with its status
            // in parentheses. Any other value takes the open branch with assignment, status,
            // fix-for and estimate.
            if (Wasabi.Runtime.Conversion.CLng(data["fOpen"]) == 0)
            {
                Response.Write("\r\n\t\t\t" + "\r\n\t\t\t");
                Response.Write(Strings.UCase(FB_CLOSED));
                Response.Write(" (");
                Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(data["sStatus"])));
                Response.Write(")" + "\r\n\t\t" + "\r\n\t\t");
            }
            else
            {
                Response.Write("\r\n\t\t\t" + "\r\n\t\t\t");
                Response.Write(Swap1(FB_ASSIGNED_TO_PERSON, GetPerson(Wasabi.Runtime.Conversion.CLng(data["ixPersonAssignedTo"]))));
                Response.Write("\r\n\t\t\t<br />\r\n\r\n\t\t\t");
                Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(data["sStatus"])));
                Response.Write("\r\n\t\t" + "\r\n\t\t\t");
                // The fix-for span is skipped only when fResolved is exactly 1, so a null or 0
                // still shows the milestone and its date.
                if (!(Wasabi.Runtime.Conversion.CLng(data["fResolved"]) == 1))
                {
                    Response.Write("\r\n\t\t\t\t<span class=\"bugFixFor\">(");
                    Response.Write(FB_FIX_FOR_LC);
                    Response.Write("&nbsp;");
                    Response.Write(UnicodeClean(CTZFixForVersionFromUTC(Wasabi.Runtime.Conversion.CStr(data["sFixFor"]), Conversion.NullToInvalidDate(data["dtFixFor"]))));
                    Response.Write(")&nbsp;</span>\r\n\t\t\t");
                }
                Response.Write("\r\n\r\n\t\t\t");
                // A null or zero original estimate shows the no-estimate label. Any nonzero value,
                // negative included, takes the estimate branch.
                if ((double)Conversion.NullToZeroDbl(data["hrsOrigEst"]) == 0)
                {
                    Response.Write("\r\n\t\t\t\t<span class=\"bugNoEstimate\">");
                    Response.Write(FB_NO_ESTIMATE);
                    Response.Write("</span>\r\n\t\t\t");
                }
                else
                {
                    Response.Write("\r\n\t\t\t\t<span class=\"bugEstimate\">");
                    Response.Write(FB_ESTIMATE);
                    Response.Write(" (");
                    Response.Write(FB_REMAIN);
                    Response.Write("): ");
                    // Remaining hours are clamped at zero for display. For example, hrsRemaining =
                    // -2 prints SFromHours(0), and 3.5 prints SFromHours(3.5). sIif is an ordinary
                    // call, so both SFromHours arguments are evaluated before it picks one.
                    Response.Write(sIif(((double)Wasabi.Runtime.Conversion.CDbl(data["hrsRemaining"]) > 0), SFromHours(Wasabi.Runtime.Conversion.CDbl(data["hrsRemaining"]), default(bool?)), SFromHours(0, default(bool?))));
                    Response.Write("</span>\r\n\t\t\t");
                }
                Response.Write("\r\n\t\t" + "\r\n\t\t");
            }
            Response.Write("\r\n\t</div>\r\n\r\n");
        }
        /// <summary>
        /// Full-page entry point. The signature, scroll state and category menu are written first.
        /// The list body then sits inside pgListContainer, whose class, gridView or listView,
        /// follows fGridView.
        /// </summary>
        internal void ListBugs(bool fGridView, bool fIgnoreMax, int ixPageNum)
        {
            ListSignature(fGridView);
            ListScrollState();
            CaseListCategoryMenu();
            Response.Write("<div id=\"pgListContainer\" ");
            Response.Write(sIif(fGridView, "class=\"gridView\"", "class=\"listView\""));
            Response.Write(">");
            DoListBugs(fGridView, fIgnoreMax, ixPageNum);
            Response.Write("</div>");
        }
        /// <summary>
        /// Builds the same list body as ListBugs but frames it between AlaCarteStart and
        /// AlaCarteStop. The signature from GetListSignature and the HTML from DoListBugs go into
        /// separate sSignature and sHTML CDATA sections. Scroll state and the category menu are not
        /// written here.
        /// </summary>
        internal void ListBugsAlaCarte(bool fGridView, bool fIgnoreMax, int ixPageNum)
        {
            AlaCarteStart(null);
            XMLCDataStart("sSignature");
            Response.Write(GetListSignature(fGridView));
            XMLCDataStop("sSignature");
            XMLCDataStart("sHTML");
            DoListBugs(fGridView, fIgnoreMax, ixPageNum);
            XMLCDataStop("sHTML");
            AlaCarteStop(null);
        }
        /// <summary>
        /// Writes the list area: help tip, the list-view table with mini reports, the filter
        /// header, then the case list from the built-in renderer or from a plugin view. A positive
        /// search parameter forces grid view.
        /// </summary>
        internal void DoListBugs(bool fGridView, bool fIgnoreMax, int ixPageNum)
        {
            bool fDownloadCsv = default(bool);
            DateTime dtCutoverForEffortMigration = default(DateTime);
            bool fEffortNotMigratedYet = default(bool);
            CFilter filter = null;
            CGridColumn[] rgColDef = null;
            ListDetails listDetails = null;
            CPlugin plugin = null;
            IEnumerator RNTemp1;
            IPluginFilterView pluginView = null;
            CViewMenuItem view = null;
            IEnumerator RNTemp2;
            // True whenever the search request parameter is above 0. It forces grid view and is
            // passed to GetListDetails in its fDownloadCsv position.
            fDownloadCsv = IntRequest("search", default(int?)) > 0;
            if (fDownloadCsv)
            {
                fGridView = true;
            }
            // Only normal users see a help tip. The tip id passed to ShowTip depends on whether
            // the user is an admin and whether their registration date is missing or falls before
            // the fixed cutover.
            if (IsNormalUser())
            {
                dtCutoverForEffortMigration = new DateTime(2010, 9, 13, 0, 0, 0, DateTimeKind.Unspecified);
                fEffortNotMigratedYet = GetMe().dtRegistered == Information.vbInvalidDate || DateTime.Compare(GetMe().dtRegistered, dtCutoverForEffortMigration) < 0;
                if (IsAdmin())
                {
                    HelpTip.ShowTip((fEffortNotMigratedYet ? 8 : 2));
                }
                else
                {
                    HelpTip.ShowTip((fEffortNotMigratedYet ? 4 : 1));
                }
            }
            JSPackageTag("List");
            // In list view the page is a 750-pixel table. Normal users get a 200-pixel mini-report
            // cell and a 25-pixel spacer before the 525-pixel content cell, and 200 + 25 + 525 =
            // 750. Other users get only the content cell. The table is closed at the end of this
            // method.
            if (!fGridView)
            {
                Response.Write("<table width=\"750\" cellpadding=\"0\" cellspacing=\"0\"><tbody>");
                Response.Write("<tr>");
            }
            if (!fGridView && IsNormalUser())
            {
                Response.Write("<td valign=\"top\" width=\"200\">");
                // g_fMiniReports is set before the mini reports are written, so their script sees
                // it already defined.
                Response.Write("<script>var g_fMiniReports = true;</script>");
                MiniReportProject(new bool?(true));
                MiniReportFixFor(new bool?(true));
                MiniReportPriority(new bool?(true));
                MiniReportAssignedTo(new bool?(true));
                MiniReportCuteAnimals();
                Response.Write("</td><td><img src=\"" + StaticContentUrl("images/spacer.gif") + "\" width=\"25\" alt=\"\" /></td>");
            }
            if (!fGridView)
            {
                Response.Write("<td valign=\"top\" width=\"525\">");
            }
            // The current search string is parsed before the header and the filter are built.
            // ShowCurrentFilter and GetFilterOrSearch run only after this step.
            QueryParser().Parse(GetSearchString(null));
            ShowCurrentFilter(fGridView);
            filter = GetFilterOrSearch(GetMyFilter(), true);
            // For built-in views, grid columns are loaded for the current person only in grid
            // view, and list view passes null. The columns, paging and CSV flag go to
            // GetListDetails, whose result ShowDetails renders.
            if (filter.UsesBuiltInView())
            {
                rgColDef = (fGridView ? FilterEditor().GetGridColumns(GetMe().ixPerson, -1, false) : null);
                listDetails = GetListDetails(fGridView, fIgnoreMax, ixPageNum, rgColDef, fDownloadCsv, null, null);
                ShowDetails(listDetails);
            }
            else
            {
                // Otherwise every plugin that exposes IPluginFilterView is asked for its view menu
                // items. The first item whose sView equals the filter's sView is rendered. The
                // break exits only the inner loop, so later plugins are still checked.
                RNTemp1 = ((IEnumerable)PluginCache(default(bool?), default(bool?)).PluginsForInterface("IPluginFilterView")).GetEnumerator();
                while (RNTemp1.MoveNext())
                {
                    plugin = (CPlugin)RNTemp1.Current;
                    if (plugin != null)
                    {
                        try
                        {
                            pluginView = (IPluginFilterView)(object)plugin.Instance;
                            if (pluginView != null)
                            {
                                RNTemp2 = ((IEnumerable)pluginView.ViewMenuItems()).GetEnumerator();
                                while (RNTemp2.MoveNext())
                                {
                                    view = (CViewMenuItem)RNTemp2.Current;
                                    if (view.sView == filter.sView)
                                    {
                                        // A view whose fSupportsSearch is false cannot show a
                                        // filter that has search text. In that case an error
                                        // message is written instead of calling PresentFilter.
                                        if (!view.fSupportsSearch && !String.IsNullOrEmpty(filter.sSearchFor))
                                        {
                                            Response.Write("<style>#pgListContainer center span.plugin-view-display-error img { vertical-align: bottom; }</style>\r\n\t\t\t\t\t\t\t\t\t  <center>\r\n\t\t\t\t\t\t\t\t\t\t<span class=\"plugin-view-display-error\">" + Icons.ErrorIcon() + "</span>\r\n\t\t\t\t\t\t\t\t\t\tSearch results cannot be displayed in " + UnicodeClean(view.sView) + " view.\r\n\t\t\t\t\t\t\t\t\t  </center>");
                                        }
                                        else
                                        {
                                            // The plugin receives the filter through
                                            // CFilter.WrapWithProxy, and its returned HTML is
                                            // written as is.
                                            Response.Write(pluginView.PresentFilter(CFilter.WrapWithProxy(filter)));
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Any exception thrown while getting or rendering a plugin view is
                            // recorded with that plugin in PluginErrors. The loop then goes on to
                            // the next plugin.
                            PluginErrors.Add(ex, plugin);
                        }
                    }
                }
            }
            if (!g_fJS)
            {
                Response.Write("<script>queueForDom(enableBulk);</script>");
            }
            if (!fGridView)
            {
                Response.Write("</td></tr>");
                Response.Write("</tbody></table>");
            }
        }
        /// <summary>
        /// Shows the signed-in community user a header naming them, then their cases found by their
        /// email address and their person id.
        /// </summary>
        internal void CommunityViewList()
        {
            CPerson me = null;
            me = GetMe();
            Response.Write("<div style=\"margin-top: 10px;margin-bottom: 5px;\">");
            ListHeader("", Swap1(FB_COMMUNITY_USER_OPENED_BY, me.sFullName), "", "");
            Response.Write("</div>");
            ExternalViewBugList(me.sEmail, me.ixPerson);
        }
        /// <summary>
        /// Lists cases for an email address, plus, for a positive community user id, cases that
        /// user opened in their community projects. The SQL narrows the rows and the loop checks
        /// each one again. Rows are shown newest first.
        /// </summary>
        internal void ExternalViewBugList(string sEmail, int ixPersonCommunityUser)
        {
            string sEmailToSearch = null;
            string sEmailParam = null;
            string sWhere = null;
            CCmd cmd = null;
            RecordSet rs = null;
            Function<string, string, int, bool, string> Lambda_ExternalViewBugList = null;
            string sCase = null;
            bool fMyCase = default(bool);
            bool fMyClient = default(bool);
            string sOpen = null;
            bool fReadOnly = default(bool);
            string sTicket = null;
            sEmailToSearch = ExtractEmail(sEmail);
            // The email is reduced by ExtractEmail before it becomes a LIKE clause on
            // sCustomerEmail. Because a LIKE match can be looser, each row is compared again
            // below.
            sEmailParam = LikeSearchClause("sCustomerEmail", sEmailToSearch, default(bool?));
            // For a community user, the OR clause adds cases they opened in projects from
            // SQLCommunityUsersProjects. Otherwise the AND clause limits results to cases with no
            // community opener, meaning ixPersonCommunityOpenedBy is below 1.
            if (ixPersonCommunityUser > 0)
            {
                sWhere = " OR (ixPersonCommunityOpenedBy = " + ixPersonCommunityUser + " \t\tAND Bug.ixProject IN (" + SQLCommunityUsersProjects(1, default(int?)) + ") ) ";
            }
            else
            {
                sWhere = " AND ixPersonCommunityOpenedBy < 1 ";
            }
            cmd = GetCmd(" SELECT ixBug, sTicket, sOriginalTitle, fOpen, dtOpened, sCustomerEmail, ixPersonCommunityOpenedBy FROM Bug WHERE " + sEmailParam + sWhere + " ORDER BY dtOpened DESC ", "");
            try
            {
                rs = cmd.Execute(null);
                if (!rs.EOF)
                {
                    Response.Write("\r\n\t\t\t\t<table class=\"biglist\" cellspacing=\"0\" style=\"margin-left:.5em; margin-top: .5em\">\r\n\t\t\t\t<thead>\r\n\t\t\t\t\t<tr>\r\n\t\t\t\t\t\t<th>" + FB_CASE + "</th>\r\n\t\t\t\t\t\t<th>" + FB_TITLE + "\r\n\t\t\t\t\t\t<th>" + FB_STATUS + "</th>\r\n\t\t\t\t\t\t<th>" + FB_DATE_OPENED + "</th>\r\n\t\t\t\t\t</tr>\r\n\t\t\t\t</thead>\r\n\t\t\t\t<tbody>\r\n\t\t\t");
                    // One helper instance formats both the case-number cell and the title cell
                    // from the text, the ticket, the case id and the read-only flag.
                    Lambda_ExternalViewBugList = new Lambda_ExternalViewBugList_44().__Create(this);
                    while (!rs.EOF)
                    {
                        sCase = NullToBlank(rs["sCustomerEmail"]);
                        // fMyCase means the given community user opened the row. fMyClient means
                        // the row's customer email, after ExtractEmail, is exactly the searched
                        // address.
                        fMyCase = ixPersonCommunityUser > 0 && ixPersonCommunityUser == NullToZero(rs["ixPersonCommunityOpenedBy"]);
                        fMyClient = Strings.Len(sCase) > 0 && sEmailToSearch == ExtractEmail(sCase);
                        if (fMyCase || fMyClient)
                        {
                            sOpen = (NullToZero(rs["fOpen"]) == 1 ? FB_OPEN : FB_CLOSED);
                            // A row matched only by email is read-only. Such a row is listed only
                            // when it has a ticket. For example, an email-only match with a blank
                            // sTicket is skipped, while the user's own case is always listed.
                            fReadOnly = !fMyCase;
                            sTicket = NullToBlank(rs["sTicket"]);
                            if (!(sTicket == "") || !fReadOnly)
                            {
                                Response.Write("\r\n\t\t\t\t\t\t\t<tr " + ZebraClass(null) + " >\r\n\t\t\t\t\t\t\t<td>" + Lambda_ExternalViewBugList.Invoke(Wasabi.Runtime.Conversion.CStr((int)rs["ixBug"].Value), NullToBlank(rs["sTicket"]), (int)rs["ixBug"].Value, fReadOnly) + "</td>\r\n\t\t\t\t\t\t\t<td>" + Lambda_ExternalViewBugList.Invoke(NullToBlank(rs["sOriginalTitle"]), NullToBlank(rs["sTicket"]), (int)rs["ixBug"].Value, fReadOnly) + "</td>\r\n\t\t\t\t\t\t\t<td>" + sOpen + "</td>\r\n\t\t\t\t\t\t\t<td>" + CTZsDateFromUTC((DateTime)rs["dtOpened"].Value) + "</td>\r\n\t\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t\t");
                            }
                        }
                        rs.MoveNext();
                    }
                    Response.Write("</span>");
                    Response.Write("\r\n\t\t\t\t</tbody>\r\n\t\t\t\t</table>\r\n\t\t\t");
                }
                else if (IsCommunityUser())
                {
                    Response.Write("<div style=\"margin-left:12px;  color: #666; font-size: 11px; font-weight: bold;\">");
                    Response.Write(Swap1(FB_COMMUNITY_USER_NO_CASES, GetMe().sFullName));
                    Response.Write("</div>");
                }
                // Exceptions from the query or the rendering end the listing with no message. The
                // finally block still closes the recordset through CloseRS.
                Response.Write("\r\n\t\t<br /><br />\r\n\t\t");
            }
            catch (System.Exception)
            {
            }
            finally
            {
                CloseRS(ref rs);
            }
        }
        /// <summary>
        /// Writes a toolbar entry inside a span: an image link, a dotted text link and, when asked,
        /// a dropdown-arrow link, all pointing to the same href. The span gets the id sId + "_span"
        /// only when sId is non-empty. The text link always gets id="sId", even when sId is blank.
        /// </summary>
        internal void ListToolbarLink(string sHref, string sText, string sHTMLImg, [Optional()] string sId, [Optional()] string sOnClick, [Optional()] bool? fDropdownArrow)
        {
            string sLink = null;
            string sLinkDotted = null;
            if (null == (object)sId)
            {
                sId = "";
            }
            if (null == (object)sOnClick)
            {
                sOnClick = "";
            }
            if (fDropdownArrow == null)
            {
                fDropdownArrow = false;
            }
            // Only sHref is attribute-encoded. sOnClick and sHTMLImg are inserted unchanged, so
            // callers must pass values that are already valid in the markup, while sText goes
            // through UnicodeClean. {0} takes extra attributes and {1} takes the link body.
            sLink = "<a href=\"" + HtmlAttributeEncode(sHref) + "\" onclick=\"" + sOnClick + "\" {0}>{1}</a>";
            sLinkDotted = "<a href=\"" + HtmlAttributeEncode(sHref) + "\" onclick=\"" + sOnClick + "\" {0} class=\"dotted\">{1}</a>";
            Response.Write("<span" + (Strings.Len(sId) > 0 ? " id=\"" + sId + "_span\"" : "") + ">");
            Response.Write(Strings.FormatString(sLink, "", sHTMLImg));
            Response.Write(Strings.FormatString(sLinkDotted, "id=\"" + sId + "\"", UnicodeClean(sText)));
            if (fDropdownArrow.Value)
            {
                Response.Write(Strings.FormatString(sLink, "", Strings.FormatString("<img class=\"arrow\" src=\"{0}\" />", Icons.NavArrowBlueSmallUrl())));
            }
            Response.Write("</span>");
        }
        internal void ListToolbarLinkSeparator()
        {
            Response.Write("&nbsp;");
        }
        [Picture]
        internal void ListViewToolbar(bool fFlatView)
        {
        }
        /// <summary>
        /// Two filters have equal views when their flat-view flags match and
        /// CGridColumnList.IsViewEqual accepts the person's id together with the saved filter's id.
        /// </summary>
        internal bool FilterViewsEqual(CFilter filterPerson, CFilter filterSaved)
        {
            return filterPerson.fFlatView == filterSaved.fFlatView && CGridColumnList.IsViewEqual(filterPerson.ixPerson, filterSaved.ixFilter);
        }
        /// <summary>
        /// Returns the first view whose sView equals sView exactly, or null when none matches.
        /// </summary>
        internal CViewMenuItem FindViewInList(string sView, CViewMenuItem[] rgViews)
        {
            CViewMenuItem retval = null;
            IEnumerator RNTemp1;
            CViewMenuItem view = null;
            RNTemp1 = ((IEnumerable)rgViews).GetEnumerator();
            while (RNTemp1.MoveNext())
            {
                view = (CViewMenuItem)RNTemp1.Current;
                if (view.sView == sView)
                {
                    retval = view;
                    break;
                }
            }
            return retval;
        }
        /// <summary>
        /// Builds the list header for either a search or a filter and writes the popups that belong
        /// to it. It also writes the g_fSearch and g_fGridView script globals and hidden inputs
        /// holding the name and page title.
        /// </summary>
        internal void ShowCurrentFilter(bool fGridView)
        {
            string sSearch = null;
            int fDoSearch = default(int);
            bool fIsSearch = default(bool);
            CFilter myFilter = null;
            CFilter mySavedFilter = null;
            bool fFilterIsValid = default(bool);
            bool fMatchedViewToIdent = default(bool);
            CFilter displayedFilter = null;
            string listTitleName = null;
            string listTitleContent = null;
            string listToolbar = null;
            CFilterTool[] rgFilterTools = null;
            string listViewSettings = null;
            string filterNameText = null;
            string filterTitleText = null;
            sSearch = GetSearchString(null);
            fDoSearch = IntRequest("search", (0));
            fIsSearch = fDoSearch > 0;
            myFilter = GetMyFilter();
            mySavedFilter = GetMySavedFilter();
            // The current filter counts as a saved one only when a saved filter exists (ixFilter >
            // 0) and it equals the current filter. fMatchedViewToIdent also requires the same view
            // settings, and it goes to ListToolbarNew.
            fFilterIsValid = mySavedFilter.ixFilter > 0 && myFilter.IsEqual(mySavedFilter, null);
            fMatchedViewToIdent = fFilterIsValid && FilterViewsEqual(myFilter, mySavedFilter);
            // The name is set on myFilter before FilterTitleName and the hidden input read it. A
            // modified or unsaved filter shows the generic FB_FILTER label.
            myFilter.sFilterName = (fFilterIsValid ? mySavedFilter.sFilterName : FB_FILTER);
            displayedFilter = GetFilterOrSearch(myFilter, null);
            // Each header part is rendered into a string by calling the given [Picture] method
            // through Response.PictureOf. This lets ListHeader place the parts inside its table.
            listTitleName = (fIsSearch ? Response.PictureOf<string>(new Sub<string>(SearchTitleName), sSearch) : Response.PictureOf<CFilter>(new Sub<CFilter>(FilterTitleName), myFilter));
            listTitleContent = (fIsSearch ? Response.PictureOf<string>(new Sub<string>(SearchTitleContent), sSearch) : Response.PictureOf<CFilter>(new Sub<CFilter>(FilterTitleContent), myFilter));
            listToolbar = Response.PictureOf<bool, bool, CFilter>(new Sub<bool, bool, CFilter>(ListToolbarNew), fIsSearch, fMatchedViewToIdent, displayedFilter);
            rgFilterTools = (fIsSearch ? GetSearchTools(sSearch, displayedFilter) : GetFilterTools(fGridView, mySavedFilter.ixFilter, myFilter));
            listViewSettings = Response.PictureOf<CFilter>(new Sub<CFilter>(ViewSettings), displayedFilter);
            ListHeader(listTitleName, listTitleContent, listViewSettings, listToolbar);
            Response.Write("<span>");
            ListToolbarActionsPopup(rgFilterTools);
            if (fIsSearch)
            {
                SearchPopups(sSearch, fDoSearch);
            }
            else
            {
                RefineFilterPopups();
            }
            // The column and grid-view popups are written only in grid view, each holding just the
            // loading text.
            if (fGridView)
            {
                PopupBegin("columnPopup", true, "popFilterOpt");
                Response.Write(FB_LOADING);
                PopupEnd("columnPopup", true, null);
                PopupBegin("gridViewPopup", true, "popFilterOpt");
                Response.Write(FB_LOADING);
                PopupEnd("gridViewPopup", true, null);
            }
            Response.Write("</span>");
            Response.Write("<script type=\"text/javascript\">");
            Response.Write("var g_fSearch = ");
            Response.Write(EscapeForSerialization(fIsSearch));
            Response.Write(";");
            Response.Write("var g_fGridView = ");
            Response.Write(EscapeForSerialization(fGridView));
            Response.Write(";");
            Response.Write("</script>");
            filterNameText = (fIsSearch ? FB_SEARCH : myFilter.sFilterName);
            filterTitleText = (fIsSearch ? sSearch : myFilter.AsText(true));
            Response.Write("<form class=\"noBorder\">");
            Response.Write("<input type=\"text\" style=\"display:none;\" name=\"filterNameHidden\" id=\"idFilterNameHidden\" value=\"" + UnicodeClean(filterNameText) + "\"/>");
            Response.Write("<input type=\"text\" style=\"display:none;\" name=\"pageTitleHidden\" id=\"idPageTitleHidden\" value=\"" + UnicodeClean("%1: " + filterTitleText) + " - " + FB_DRATARA + "\"/>");
            Response.Write("</form>");
            FixIEReflow("listHeader");
        }
        /// <summary>
        /// Writes the list name div and the header table: a view selector for normal users, the
        /// title with optional view settings, and the toolbar. The displayed filter and the search
        /// flag are recomputed here from the request, because callers such as CommunityViewList
        /// pass only HTML strings.
        /// </summary>
        internal void ListHeader(string sNameHtml, string sTitleHtml, string sViewSettingsHtml, string sToolbarHtml)
        {
            CFilter displayedFilter = null;
            bool fIsSearch = default(bool);
            string sView = null;
            bool canEditSettings = default(bool);
            CViewMenuItem selectedView = null;
            displayedFilter = GetFilterOrSearch(GetMyFilter(), null);
            fIsSearch = !(IntRequest("search", (0)) == 0);
            sView = displayedFilter.sView;
            if (fIsSearch)
            {
                // A search has no saved view, so its view is chosen from SearchIsFlatView as
                // grid-flat or grid-outline. Only that name is used for the selector icon.
                sView = (SearchIsFlatView() ? "grid-flat" : "grid-outline");
            }
            // View settings can be edited only for filters. During a search the settings block is
            // left out even for normal users.
            canEditSettings = !fIsSearch;
            selectedView = GetView(sView);
            if (fIsSearch)
            {
                SearchListViewsPopup();
            }
            else
            {
                FilterListViewsPopup(displayedFilter.IsSearchFilter());
            }
            Response.Write("<div id=\"listName\">");
            Response.Write(sNameHtml);
            Response.Write("</div>");
            Response.Write("<div id=\"listHeader\">");
            Response.Write("<div class=\"content\">");
            Response.Write("<table class=\"noBorder\">");
            Response.Write("<tr>");
            if (IsNormalUser(GetPersonID()))
            {
                Response.Write("<td id=\"viewSelector\">");
                Response.Write("<div class=\"dropdownHolder\">");
                Response.Write("<a href=\"default.asp?pg=pgFilter\" id=\"idFilterLinkPopViews\" onclick=\"popFilterPopup('Views', document.getElementById('listHeader'), event, this.textContent || this.innerText || this.innerHTML, true)\" title=\"" + FB_SWITCH_FILTER_TITLE + "\">");
                // selectedView comes from GetView(sView), and its large icon is written without a
                // null check. GetView must therefore return a view for every sView reaching this
                // line.
                Response.Write("<img src=\"" + selectedView.sLargeIconSrc + "\" class=\"viewIcon\" />");
                Response.Write(" " + Icons.NavArrowBlueSmall());
                Response.Write("</a>");
                Response.Write("</div>");
                Response.Write("</td>");
            }
            Response.Write("<td id=\"listTitle\"><div class=\"title\">");
            Response.Write(sTitleHtml);
            Response.Write("</div>");
            if (IsNormalUser(GetPersonID()) && canEditSettings)
            {
                Response.Write("<div class=\"viewSettings\">\t\t\r\n\t\t\t\t\t\t<img class=\"sortArrow\" src=\"" + StaticContentUrl("images/arrow-turn-000-left.png") + "\">\r\n\t\t\t\t\t\t" + sViewSettingsHtml + "\r\n\t\t\t\t\t\t</div>");
            }
            Response.Write("</td><td id=\"listNav\">");
            Response.Write(sToolbarHtml);
            Response.Write("</td>");
            Response.Write("</tr>");
            Response.Write("</table>");
            Response.Write("</div>");
            Response.Write("</div>");
        }
        /// <summary>
        /// Writes the filter's current name, cleaned, inside the idFilterTitle span.
        /// </summary>
        [Picture]
        internal void FilterTitleName(CFilter filter)
        {
            Response.Write("<span id=\"idFilterTitle\">");
            Response.Write(UnicodeClean(filter.sFilterName));
            Response.Write("</span>");
        }
        /// <summary>
        /// Writes the filter's view options as text. This becomes the view settings part of the
        /// header.
        /// </summary>
        [Picture]
        internal void ViewSettings(CFilter filter)
        {
            Response.Write(filter.ViewOptionsAsText(false));
        }
        /// <summary>
        /// Writes the filter's description and then a "refine further" popup link that opens the
        /// Refine popup.
        /// </summary>
        [Picture]
        internal void FilterTitleContent(CFilter filter)
        {
            string sFilterUrl = null;
            sFilterUrl = filter.ToUrl();
            Response.Write(filter.AsText(false));
            Response.Write("&nbsp;");
            Response.Write("<span class=\"addRefinement further\">");
            Response.Write(CFilter.LinkPop(" <nobr><img src=\"" + StaticContentUrl("images/plus.gif") + "\" width=9 height=9>&nbsp; <span class=\"dotted\">" + FB_FILTER_REFINE_FURTHER + "</span></nobr>", "Refine", false, null, true));
            Response.Write("</span>");
        }
        /// <summary>
        /// Writes the fixed search label in the idFilterSearchAnchor span. The search text goes to
        /// SearchTitleContent instead.
        /// </summary>
        [Picture]
        internal void SearchTitleName(string filter)
        {
            Response.Write("<span id=\"idFilterSearchAnchor\">");
            Response.Write(FB_SEARCH);
            Response.Write("</span>");
        }
        /// <summary>
        /// Shows the search text, cleaned, as a link that opens the Term popup, followed by a
        /// non-breaking space.
        /// </summary>
        [Picture]
        internal void SearchTitleContent(string sSearchFor)
        {
            Response.Write(CFilter.LinkPop(UnicodeClean(sSearchFor), "Term", false, null, default(bool?)));
            Response.Write("&nbsp;");
        }
    }
}
