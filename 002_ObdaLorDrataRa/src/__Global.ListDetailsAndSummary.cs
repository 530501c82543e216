/*
 * Builds and renders the case list page: GetListDetails gathers the filter, search limits and type
 * flags into a ListDetails object. It then renders CreateBugOutline and optional wiki and
 * discussion searches into strings. ShowDetails later writes those strings and the bug table in
 * order. The remaining methods emit the list's wrapper markup, client script variables, action
 * buttons and summary rows (totals, paging, estimates). The shared ListDetails instance carries
 * state between steps, so GetListDetails must run before ShowDetails, and ListWrapperBegin and
 * ListWrapperEnd must be called as a pair.
 */
namespace ObdaLor.DrataRa
{
    using System;
    using System.Collections;
    using Wasabi.Runtime.ADO;
    using Wasabi.Runtime.Functional;

    using Wasabi.Runtime;
    using Math = System.Math;

    internal partial class __Global : GlobalBase
    {
        /// <summary>
        /// Used as the base 10 in TruncCTotal's rounding, not as a pixel height there.
        /// </summary>
        public const double cPixStatusBarHeight = 10d;

        /// <summary>
        /// Passed to ShowGenericSearchDetails to request wiki page results.
        /// </summary>
        [ExecuteAnywhere()]
        public const string SEARCH_TYPE_WIKIPAGE = "WikiPage";

        /// <summary>
        /// Passed to ShowGenericSearchDetails to request discussion topic results.
        /// </summary>
        [ExecuteAnywhere()]
        public const string SEARCH_TYPE_DISCUSSTOPIC = "DiscussTopic";

        /// <summary>
        /// Label strings written into the page by the methods below; this file reads them but never
        /// assigns them.
        /// </summary>
        public string FB_ADD_SUBCASE;

        public string FB_ASSIGN;

        public string FB_BUGZ_NO_ESTIMATE;

        public string FB_CLOSE;

        public string FB_LIST_ALL;

        public string FB_MARK_AS_VIEWED;

        public string FB_MAY_BE_SLOW;

        public string FB_MOVE;

        public string FB_NEXT;

        public string FB_NO_BUGZ_FOUND;

        public string FB_NO_BUGZ_FOUND_TIMEOUT;

        public string FB_PAGE_OF;

        public string FB_PAGE_OF_ABOUT;

        public string FB_PREV;

        public string FB_REACTIVATE;

        public string FB_REMIND;

        public string FB_REOPEN;

        public string FB_REPLY;

        public string FB_RESOLVE;

        public string FB_SET_MILESTONE_BUTTON_LABEL;

        public string FB_SPAM;

        public string FB_SUMMARY_OVERFLOW;

        public string FB_SUMMARY_OVERFLOW_APPROX;

        public string FB_TOTAL;

        public string FB_TOTAL_ELAPSED;

        public string FB_TOTAL_ESTIMATE_REMAINING;

        /// <summary>
        /// Read by ShowDetails to decide whether to print the incomplete-results error.
        /// </summary>
        public bool g_fPrintedIncompleteError;

        /// <summary>
        /// Set to true by GetListDetails before any search runs.
        /// </summary>
        public bool g_fSkipIncompleteError;

        [Picture()]
        internal void CreateBugOutline(ListDetails oDetails)
        {
            // Declared up front and assigned below; most stay null on the non-search path.
            bool fOnlyWikiPages = false;
            object oSearch = null;
            ArrayList prgSorts = null;
            CFullTextIndexer indexer = null;
            BugOutlineMode ubmf = BugOutlineMode.Flat;
            CBugList bugListSearch = null;
            CFilterSort sortSearch = null;
            CBugOutlineQuery query = null;
            RecordSet rs = null;
            string sIndexList = null;
            CHitCount hitcount = null;
            bool fSortsForSearch = false;
            CFilterSort s = null;
            IEnumerator @enum = null;
            CFilterSort s2 = null;
            IEnumerator enum2 = null;
            // A search that excludes bugs leaves no case outline to build.
            fOnlyWikiPages = oDetails.fSearch && !oDetails.fTypeBugs;
            // Community users and wiki-only searches get no outline at all, so oDetails.outline
            // keeps whatever value it had.
            if ((IsCommunityUser(null) || fOnlyWikiPages))
            {
                return;
            }
            oSearch = null;
            prgSorts = null;
            // First phase: run the full-text search or search-filter and keep its result object
            // plus any sort order the searcher chose.
            if ((oDetails.fSearch || oDetails.cf.IsSearchFilter()))
            {
                try
                {
                    indexer = new CFullTextIndexer();
                    if (oDetails.fSearch)
                    {
                        // Explicit searches use the hit limit from GetListDetails (50, 150 or -1).
                        // Search filters go through FilterNow, and spam is included only when
                        // fHideSpam is false.
                        oSearch = GetSearchHits(oDetails.nSearchLimit, oDetails.ixPageNum, true, default(object), indexer);
                    }
                    else
                    {
                        oSearch = indexer.FilterNow(oDetails.cf, oDetails.fIgnoreMax, oDetails.ixPageNum, true, !oDetails.fHideSpam);
                    }
                    if ((indexer.oSearcher != null))
                    {
                        prgSorts = indexer.oSearcher.listSort;
                    }
                }
                catch (System.Exception PostTry28Exception)
                {
                    // On failure the error is recorded, bugs are switched off for rendering, and
                    // an empty outline is left so later code sees no rows.
                    PageErrors.Add("Unhandled Exception in Bug Search", PostTry28Exception, default(CPlugin));
                    oDetails.fTypeBugs = false;
                    oDetails.outline = new CBugOutline(null);
                    return;
                }
            }
            // Hierarchy is the default layout; only a flat view turns it off.
            ubmf = BugOutlineMode.Hierarchy;
            if (oDetails.IsFlatView())
            {
                ubmf = BugOutlineMode.Flat;
            }
            oDetails.outline = new CBugOutline(ubmf);
            bugListSearch = new CBugList();
            sortSearch = default(CFilterSort);
            // Second phase: turn the hits into a database query over the matching case indexes.
            if ((oDetails.fSearch || oDetails.cf.IsSearchFilter()))
            {
                try
                {
                    if ((oSearch != null))
                    {
                        if (QueryParser().HasAxis("outline"))
                        {
                            // With an outline axis the index list is requested with Int32.MaxValue
                            // as its argument; otherwise the no-argument call is used.
                            sIndexList = Dynamic.Invoke<string>("method", oSearch, "GetIndexListAsString", new object[] { Int32.MaxValue });
                        }
                        else
                        {
                            sIndexList = Dynamic.Invoke<string>("method", oSearch, "GetIndexListAsString", null);
                        }
                        // The hit count fills the totals shown by the summary, and
                        // fSearchTotalIsExact marks whether it is approximate.
                        hitcount = Dynamic.Invoke<CHitCount>("property", oSearch, "CountFast");
                        oDetails.cSearchTotal = hitcount.c;
                        oDetails.fSearchTotalIsExact = hitcount.fExact;
                        query = bugListSearch.QueryIn(sIndexList, oDetails.rgGridColumns, true);
                        // Searcher sorts take priority; the filter's own SortBy fields are used
                        // only for search filters when the searcher gave none.
                        fSortsForSearch = ((prgSorts != null) && (prgSorts.Count > 0));
                        if (fSortsForSearch)
                        {
                            @enum = prgSorts.GetEnumerator();
                            while (@enum.MoveNext())
                            {
                                s = (CFilterSort)@enum.Current;
                                Grid().AddSortToQuery(s, query);
                            }
                        }
                        else
                        {
                            //  #3498 - edit filter SortBy fields if a user hits the search button
                            if (oDetails.cf.IsSearchFilter())
                            {
                                enum2 = oDetails.cf.sort.GetEnumerator();
                                while (enum2.MoveNext())
                                {
                                    s2 = (CFilterSort)enum2.Current;
                                    Grid().AddSortToQuery(s2, query);
                                }
                            }
                        }
                        if ((ubmf == BugOutlineMode.Hierarchy))
                        {
                            // Hierarchy mode pulls in related family rows as well as the direct
                            // hits.
                            query.IncludeEntireFamily = true;
                        }
                        rs = query.GetCommand().Execute();
                        // The index list is passed to LoadFromRS only when no sort was applied,
                        // neither from the searcher nor from a search filter.
                        if ((!fSortsForSearch && !oDetails.cf.IsSearchFilter()))
                        {
                            oDetails.outline.LoadFromRS(rs, sIndexList);
                        }
                        else
                        {
                            oDetails.outline.LoadFromRS(rs);
                        }
                    }
                }
                catch (System.Exception PostTry29Exception)
                {
                    PageErrors.Add("Unhandled Exception in Bug Search", PostTry29Exception, default(CPlugin));
                    oDetails.fTypeBugs = false;
                    oDetails.outline = new CBugOutline(null);
                    // The record set may already be open here, so it is closed before returning.
                    CloseRS(ref rs);
                    return;
                }
                // The primary sort comes from the filter's first sort when it is valid and this is
                // not an explicit search; otherwise the search object's PrimarySortType is used.
                if ((!oDetails.fSearch && oDetails.cf.GetSort(0).IsValid()))
                {
                    sortSearch = oDetails.cf.GetSort(0);
                }
                else
                {
                    if ((oSearch != null))
                    {
                        sortSearch = Dynamic.Invoke<CFilterSort>("property", oSearch, "PrimarySortType");
                    }
                }
            }
            else
            {
                // Plain filter path: one query built from the filter with spam, max, page and
                // column settings, loaded without an index list.
                query = bugListSearch.FilterListQuery(oDetails.cf, oDetails.fHideSpam, oDetails.fIgnoreMax, oDetails.ixPageNum, oDetails.rgGridColumns, true);
                if ((ubmf == BugOutlineMode.Hierarchy))
                {
                    query.IncludeEntireFamily = true;
                }
                rs = query.GetCommand().Execute();
                oDetails.outline.LoadFromRS(rs);
                sortSearch = oDetails.cf.GetSort(0);
            }
            // Both successful paths reach this single close of the record set.
            CloseRS(ref rs);
            SetSortState(sortSearch);
            // Grouping follows the primary sort's iType only for sorts with no plugin index.
            // Plugin sorts and a null sort give -1.
            if ((sortSearch != null) && sortSearch.ixPlugin < 0)
            {
                oDetails.nGroupBy = sortSearch.iType;
            }
            else
            {
                oDetails.nGroupBy = -1;
            }
            // These four iType values also map to -1, so those sort types never produce grouping.
            if ((oDetails.nGroupBy == 0) || (oDetails.nGroupBy == 2) || (oDetails.nGroupBy == 9) || (oDetails.nGroupBy == 10))
            {
                oDetails.nGroupBy = -1;
            }
        }

        /// <summary>
        /// Returns true when the view should be flat. With no query axes this gives true. An
        /// outline axis with no view value gives false, and a view equal to FB_OUTLINE, compared
        /// case-insensitively, gives false.
        /// </summary>
        internal bool SearchIsFlatView()
        {
            return !(Strings.LCase(QueryParser().AxisValue("view")) == Strings.LCase(FB_OUTLINE)) && (!QueryParser().HasAxis("outline") || (Strings.LCase(QueryParser().AxisValue("view")) == Strings.LCase(FB_FLAT)));
        }

        /// <summary>
        /// Builds the ListDetails for one request. It fills in the filter, spam, type flags and
        /// per-type limits, then renders the bug outline and the optional wiki and discussion
        /// results into strings for ShowDetails.
        /// </summary>
        internal ListDetails GetListDetails(bool fGridView, bool fIgnoreMax, int ixPageNum, CGridColumn[] rgGridColumns, bool fSearch, [System.Runtime.InteropServices.Optional()] string sSearchOverride, [System.Runtime.InteropServices.Optional()] CFilter filterOverride)
        {
            ListDetails GetListDetailsRet = null;
            ListDetails oDetails = null;
            CProject project = null;
            CArea area = null;
            bool fDefaultTypeBugs = false;
            bool fDefaultTypeWikiPages = false;
            bool fDefaultTypeDiscussTopics = false;
            bool fDefaultExplicitType = false;
            ListDetails objTemp22 = null;
            // The two optional parameters are normalised here; the null checks further down decide
            // which branch each takes.
            if ((System.Object)sSearchOverride == null)
            {
                sSearchOverride = default(string);
            }
            if (filterOverride == null)
            {
                filterOverride = default(CFilter);
            }
            oDetails = new ListDetails();
            oDetails.rgGridColumns = rgGridColumns;
            oDetails.ixPageNum = ixPageNum;
            oDetails.fGridView = fGridView;
            oDetails.fIgnoreMax = fIgnoreMax;
            oDetails.fSearch = fSearch;
            // An override filter replaces the user's filter. Without one, a search request can
            // still swap in a fresh search filter through GetFilterOrSearch.
            if ((filterOverride != null))
            {
                oDetails.cf = filterOverride;
            }
            else
            {
                oDetails.cf = GetFilterOrSearch(GetMyFilter());
            }
            project = new CProject();
            // Spam is shown only when the filter names a project that loads and its area matches
            // type 3 for that project.
            if (project.Load(oDetails.cf.ixProject))
            {
                area = new CArea();
                if (area.MatchesType(oDetails.cf.ixArea, project.ixProject, 3))
                {
                    oDetails.fHideSpam = false;
                }
                area = default(CArea);
            }
            project = default(CProject);
            // Ignoring the max sets the hit limit to -1 and skips the limit block below.
            if (fIgnoreMax)
            {
                oDetails.nSearchLimit = -1;
            }
            g_fSkipIncompleteError = true;
            if ((sSearchOverride != null))
            {
                // A search override takes priority over the filter's own sSearchFor text.
                GetSearchString(sSearchOverride);
            }
            else
            {
                if ((!oDetails.fSearch && oDetails.cf.CanIncludeOtherSearchTypes()))
                {
                    GetSearchString(oDetails.cf.sSearchFor);
                }
            }
            // Search or mixed-type filters take their type flags from GetSearchInfo.
            if ((oDetails.fSearch || oDetails.cf.CanIncludeOtherSearchTypes()))
            {
                GetSearchInfo(ref fDefaultTypeBugs, ref fDefaultTypeWikiPages, ref fDefaultTypeDiscussTopics, ref fDefaultExplicitType);
                oDetails.fTypeBugs = fDefaultTypeBugs;
                oDetails.fTypeWikiPages = fDefaultTypeWikiPages;
                oDetails.fTypeDiscussTopics = fDefaultTypeDiscussTopics;
                oDetails.fExplicitType = fDefaultExplicitType;
                // Default limits are 50 bug hits and 10 other hits. An explicit type triples them,
                // for example to 150 and 30.
                if (!fIgnoreMax)
                {
                    if (oDetails.fSearch)
                    {
                        oDetails.nSearchLimit = 50;
                    }
                    oDetails.nSearchLimitOther = 10;
                    if (oDetails.fExplicitType)
                    {
                        if (oDetails.fSearch)
                        {
                            oDetails.nSearchLimit = oDetails.nSearchLimit * 3;
                        }
                        oDetails.nSearchLimitOther = oDetails.nSearchLimitOther * 3;
                    }
                }
            }
            else
            {
                // Plain filters list only bugs. A zero other-limit also skips the wiki and
                // discussion block below.
                oDetails.fTypeWikiPages = false;
                oDetails.fTypeDiscussTopics = false;
                oDetails.fTypeBugs = true;
                oDetails.fExplicitType = true;
                oDetails.nSearchLimitOther = 0;
            }
            oDetails.fSearchTimeout = false;
            try
            {
                // CreateBugOutline is run through Response.PictureOf and its result is stored as
                // sErrors; it may also set fTypeBugs and outline.
                oDetails.sErrors = Response.PictureOf((Sub<ListDetails>)CreateBugOutline, oDetails);
            }
            catch (System.Exception PostTry24Exception)
            {
                PageErrors.Add("Unhandled Exception in Bug List", PostTry24Exception, default(CPlugin));
            }
            // Any error text clears every type flag, so ShowDetails skips the bug table and no
            // other type is searched.
            if ((Strings.Len(oDetails.sErrors) > 0))
            {
                oDetails.fTypeWikiPages = false;
                oDetails.fTypeDiscussTopics = false;
                oDetails.fTypeBugs = false;
                oDetails.fExplicitType = false;
            }
            if ((oDetails.nSearchLimitOther > 0) && !oDetails.fSearchTimeout)
            {
                //  Drop to explicit if no bugs found
                if ((oDetails.outline == null) || oDetails.outline.EOF)
                {
                    oDetails.fExplicitType = true;
                }
                if (oDetails.fTypeWikiPages)
                {
                    try
                    {
                        // Wiki results are rendered now and written later by ShowDetails.
                        oDetails.sWikiResults = Response.PictureOf<string, bool, ListDetails>(ShowGenericSearchDetails, SEARCH_TYPE_WIKIPAGE, fGridView, oDetails);
                    }
                    catch (System.Exception PostTry25Exception)
                    {
                        PageErrors.Add("Unhandled Exception in Wiki Search", PostTry25Exception, default(CPlugin));
                    }
                }
                if (oDetails.fTypeDiscussTopics)
                {
                    try
                    {
                        oDetails.sDiscussResults = Response.PictureOf<string, bool, ListDetails>(ShowGenericSearchDetails, SEARCH_TYPE_DISCUSSTOPIC, fGridView, oDetails);
                    }
                    catch (System.Exception PostTry26Exception)
                    {
                        PageErrors.Add("Unhandled Exception in Discuss Search", PostTry26Exception, default(CPlugin));
                    }
                }
            }
            objTemp22 = oDetails;
            GetListDetailsRet = objTemp22;
            return GetListDetailsRet;
        }

        /// <summary>
        /// Writes the output prepared by GetListDetails in order: errors, the incomplete notice,
        /// no-results help, wiki results, discussion results, then the bug table.
        /// </summary>
        internal void ShowDetails(ListDetails oDetails)
        {
            bool fOutlineEOF = false;
            Response.Write(oDetails.sErrors);
            // The incomplete-results notice is suppressed on the RSS page.
            if ((g_fPrintedIncompleteError && !(pg == "pgRss")))
            {
                PrintIncompleteError();
            }
            fOutlineEOF = ((oDetails.outline == null) || oDetails.outline.EOF);
            // No-results help appears only for explicit searches where every type came back empty.
            // The message itself is omitted when an error was already written, but tips still
            // show.
            if ((oDetails.fSearch && ((oDetails.cWikiResults + oDetails.cDiscussResults) == 0) && fOutlineEOF))
            {
                if ((Strings.Len(oDetails.sErrors) == 0))
                {
                    ShowNoResults(SEARCH_TYPE_BUG, oDetails.fSearchTimeout);
                }
                ShowSearchTips();
            }
            if ((Strings.Len(oDetails.sWikiResults) > 0))
            {
                Response.Write(oDetails.sWikiResults);
            }
            if ((Strings.Len(oDetails.sDiscussResults) > 0))
            {
                Response.Write(oDetails.sDiscussResults);
            }
            // Only normal users with bug results enabled get the table and summary.
            if (IsNormalUser())
            {
                if ((oDetails.fTypeBugs))
                {
                    ShowBugSearchOrFilterDetails(oDetails);
                }
            }
            // Drops the outline reference once rendering is done.
            oDetails.outline = default(CBugOutline);
        }

        /// <summary>
        /// Writes one paragraph choosing the timeout text or the plain not-found text; sType is not
        /// used.
        /// </summary>
        internal void ShowNoResults(string sType, bool fTimeout)
        {
            Response.Write(" <p>");
            if (fTimeout)
            {
                Response.Write(FB_NO_BUGZ_FOUND_TIMEOUT);
            }
            else
            {
                Response.Write(FB_NO_BUGZ_FOUND);
            }
            Response.Write("</p> ");
        }

        /// <summary>
        /// Emits a script block with globals for the list's client code, including filter params,
        /// write access, flat view and the current category.
        /// </summary>
        internal void ListJs(CFilter cf, string sFilterParams, bool fCanWrite)
        {
            int ixCategory = 0;
            ixCategory = -1;
            // A filter category of -1 means none, so the configured default category is used.
            if ((cf.ixCategory != -1))
            {
                ixCategory = cf.ixCategory;
            }
            else
            {
                ixCategory = g_config.ixCategoryDefault;
            }

            Response.Write("<script>");
            Response.Write("var g_sFilterParams = ");
            Response.Write(EscapeForSerialization(sFilterParams));
            Response.Write(";");
            Response.Write("var g_fFilterCanWrite = ");
            Response.Write(EscapeForSerialization(fCanWrite));
            Response.Write(";");
            Response.Write("var g_fFlatView = ");
            Response.Write(EscapeForSerialization(cf.fFlatView));
            Response.Write(";");
            Response.Write("NewCaseRows.ixCategoryCurrent = ");
            Response.Write(ixCategory);
            Response.Write(";");
            Response.Write("</script>");
        }

        /// <summary>
        /// Opens the list container. Under g_fIE4 it also opens a bulk edit form that
        /// ListWrapperEnd closes, so the two calls must be paired.
        /// </summary>
        internal void ListWrapperBegin()
        {
            Response.Write("<div id=\"bugListContainer\" class=\"bugList\">");
            Response.Write("<form class=\"noBorder\" name=\"formAllBugs\"><input type=\"hidden\" name=\"ixAllBugs\" value=\"\" /></form>");
            if (g_fIE4)
            {
                Response.Write("<form name=\"bulkForm\" id=\"bulkForm\" action=\"default.asp\" method=\"post\" style=\"display:inline;\">");
                Response.Write("<input type=\"hidden\" name=\"pg\" value=\"pgEditBug\" />");
                Response.Write("<input type=\"hidden\" name=\"pre\" value=\"\" />");
                Response.Write("<input type=\"hidden\" name=\"command\" value=\"\" />");
                Response.Write("<input type=\"hidden\" name=\"ixBug\" value=\"\" />");
                Response.Write("<input type=\"hidden\" name=\"ixPersonAssignedToOverride\" value=\"\" />");
                Response.Write("<input type=\"hidden\" name=\"ixAreaMovedTo\" value=\"\" />");
            }
        }

        internal void ListWrapperEnd()
        {
            if (g_fIE4)
            {
                Response.Write("</form>");
            }
            Response.Write("</div>");
        }

        /// <summary>
        /// Returns a fresh search filter over open and closed cases when the search request value
        /// is positive; otherwise it returns the given filter unchanged.
        /// </summary>
        internal CFilter GetFilterOrSearch(CFilter filter, [System.Runtime.InteropServices.Optional()] bool? fReportSearchSupportError)
        {
            CFilter GetFilterOrSearchRet = null;
            CFilter filterSearch = null;
            CFilter objTemp23 = null;
            if (!(fReportSearchSupportError != null))
            {
                fReportSearchSupportError = false;
            }
            if ((IntRequest("search", 0) > 0))
            {
                filterSearch = new CFilter();
                filterSearch.sSearchFor = GetSearchString();
                filterSearch.fOpenBugs = true;
                filterSearch.fClosedBugs = true;
                objTemp23 = filterSearch;
            }
            else objTemp23 = filter;
            GetFilterOrSearchRet = objTemp23;
            return GetFilterOrSearchRet;
        }

        /// <summary>
        /// Renders the case table and then its summary; any exception is recorded as a page error
        /// instead of breaking the page.
        /// </summary>
        internal void ShowBugSearchOrFilterDetails(ListDetails oDetails)
        {
            CListView listView = null;
            try
            {
                listView = new CListView(oDetails);
                listView.RenderTable(oDetails.fSearch);
                listView.RenderSummary(oDetails.fIgnoreMax, oDetails.fSearch, oDetails.nSearchLimit, oDetails.fExplicitType);
            }
            catch (System.Exception PostTry27Exception)
            {
                PageErrors.Add("Unhandled Exception in List", PostTry27Exception, default(CPlugin));
            }
        }

        /// <summary>
        /// Writes the row of bulk action buttons. Each button's enabled state comes from one bit of
        /// bitPermissions.
        /// </summary>
        internal void GridActionButtons(int bitPermissions, CFilter cf, bool fSearch)
        {
            bool fAdmin = false;
            fAdmin = IsAdmin();
            // Project admin rights count only outside search and only when the filter names one
            // project.
            if (!fAdmin && !fSearch && cf.ixProject != -1)
            {
                fAdmin = IsProjectAdmin(cf.ixProject);
            }
            Response.Write("<p id=\"idActionP\"><nobr style=\"float: left;\">");
            ActionButton("spam", FB_SPAM, "", "", "", BitAnd(bitPermissions, 64) > 0, true, @"actionButtonLeft");
            ActionButton("reply", FB_REPLY, "", "", "", BitAnd(bitPermissions, 1024) > 0);
            ActionButton("edit", FB_EDIT, "", "", "", BitAnd(bitPermissions, 1) > 0);
            ActionButton("assign", FB_ASSIGN, "", "", "", BitAnd(bitPermissions, 2) > 0);
            Response.Write("<span style=\"display:none;vertical-align:top;\" id=\"spanTo_assign\"></span>");
            ActionButton("resolve", FB_RESOLVE, "", "", "", BitAnd(bitPermissions, 4) > 0);
            ActionButton("close", FB_CLOSE, "", "", "", BitAnd(bitPermissions, 16) > 0);
            // Always passed false, unlike the other buttons.
            ActionButton("addsubcase", FB_ADD_SUBCASE, "", "", "", false);
            ActionButton("reactivate", FB_REACTIVATE, "", "", "", BitAnd(bitPermissions, 8) > 0);
            ActionButton("reopen", FB_REOPEN, "", "", "", BitAnd(bitPermissions, 32) > 0);
            // Move needs a specific project, so it is omitted for all-project filters.
            if (cf.ixProject != -1)
            {
                ActionButton("move", FB_MOVE, "", "", "", BitAnd(bitPermissions, 128) > 0);
                Response.Write("<span style=\"display:none;vertical-align:top;\" id=\"moveTo\"></span>");
            }
            // Shares bit 128 with move, so both are enabled or disabled together.
            ActionButton("setmilestone", FB_SET_MILESTONE_BUTTON_LABEL, "", "", "", BitAnd(bitPermissions, 128) > 0);
            // Remind needs admin rights and a site that can send email; it shares bit 256 with
            // mark-viewed.
            if ((fAdmin) && CanSiteSendEmail())
            {
                ActionButton("remind", FB_REMIND, "", "", "", BitAnd(bitPermissions, 256) > 0);
            }
            ActionButton("markviewed", FB_MARK_AS_VIEWED, "", "", "", BitAnd(bitPermissions, 256) > 0, true, @"actionButtonRight");
            Response.Write("</nobr><br />&nbsp;</p>");
        }

        /// <summary>
        /// Rounds an approximate total down to about half its digits. For 4321, the loop divides by
        /// 10 to get 432, 43 and 4, so cExp is 4 and the scale is 10 to the power 2, which is 100.
        /// Then 43.21 becomes 43, giving 4300.
        /// </summary>
        internal int TruncCTotal(int cTotal)
        {
            int TruncCTotalRet = 0;
            int cExp = 0;
            int cCur = 0;
            double scale = 0;
            cExp = 1;
            cCur = cTotal;
            while ((cCur > 10))
            {
                cCur = Conversion.CLng(cCur / cPixStatusBarHeight);
                cExp++;
            }
            scale = Math.Pow(cPixStatusBarHeight, Conversion.CLng(cExp / 2d));
            // The quotient is converted to a whole number and then multiplied back by the scale.
            TruncCTotalRet = Conversion.CLng(Conversion.CLng(cTotal / scale) * scale);
            return TruncCTotalRet;
        }

        /**
        * <param name="cRows">C rows</param>
        * <param name="cMax">C max</param>
        * <param name="cTotal">C total</param>
        * <param name="fTotalIsExact">F total is exact</param>
        * <param name="fSearch">F search</param>
        * <param name="fIgnoreMax">F ignore max</param>
        */
        internal void CaseTotalSummaryHeading(int cRows, int cMax, int cTotal, bool fTotalIsExact, bool fSearch, bool fIgnoreMax, bool fExplicitType)
        {
            string sTemp1 = null;
            string sTemp2 = null;
            string sTemp3 = null;
            string sTemp4 = null;
            string sTemp5 = null;
            bool objTemp18 = false;
            // The shown count and the total are wrapped in spans; inexact totals are first rounded
            // by TruncCTotal.
            sTemp1 = "<span class=\"caseTotalShowing\">" + cRows + "</span>";
            sTemp2 = "<span class=\"caseTotal\">" + Conversion.CStr((fTotalIsExact ? cTotal : TruncCTotal(cTotal))) + "</span>";
            sTemp3 = "default.asp?pg=pgList";
            if ((fSearch))
            {
                // Non-explicit searches add type:cases so the list-all link stays on cases.
                sTemp3 = sTemp3 + SearchStringImpl(0, (fExplicitType ? "" : " type:cases"));
            }
            sTemp4 = FB_TOTAL;
            sTemp5 = sTemp2;
            // The overflow wording is used when not every match is shown, the page is full, or the
            // total is approximate, unless max is being ignored. For example, 50 rows with a max
            // of 50 and 120 exact hits gives the overflow text plus a link with bIgnoreMax=1.
            objTemp18 = (cRows != cTotal || cRows == cMax || !fTotalIsExact) && !(fIgnoreMax);
            if ((objTemp18))
            {
                sTemp4 = Swap2((fTotalIsExact ? FB_SUMMARY_OVERFLOW : FB_SUMMARY_OVERFLOW_APPROX), sTemp1, sTemp2);
                sTemp5 = InsertURL(FB_LIST_ALL, sTemp3 + "&bIgnoreMax=1") + " " + FB_MAY_BE_SLOW;
            }
            SummaryRowNoClean(sTemp4, sTemp5);
        }

        /// <summary>
        /// Writes a prev/next pager row. Nothing is written on SQL Server older than 2005, on
        /// databases other than SQL Server and MySQL, or when neither link applies.
        /// </summary>
        internal void PageSummary(int cMax, int cTotal, bool fTotalIsExact, bool fSearch, bool fExplicitType, int ixPageNum)
        {
            string sTemp1 = null;
            int cPageTotal = 0;
            string sTemp2 = null;
            string sTemp3 = null;
            string sPrev = null;
            string sNext = null;
            string sPerm = null;
            if (g_fMSSQL)
            {
                if (SQLServerVersion() < 2005)
                {
                    return;
                }
            }
            else
            {
                if (!g_fMySQL)
                {
                    return;
                }
            }
            sTemp1 = "default.asp?pg=pgList";
            if ((fSearch))
            {
                sTemp1 = sTemp1 + SearchStringImpl(0, (fExplicitType ? "" : " type:cases"));
            }
            // Setting the page to -1 makes the next link point to page 0 and the label read page
            // 1.
            if ((fSearch && !fExplicitType && (cMax < cTotal)))
            {
                //  if type because of search and non explicit, reset page when changing types
                ixPageNum = -1;
            }

            // Half is added before converting so the page count rounds; 120 hits at 50 per page
            // gives 2.4 + 0.5, which is 3 pages.
            cPageTotal = Conversion.CLng((double)cTotal / cMax + 0.5);
            // The prev and next link templates are each filled twice through Swap1, once with an
            // arrow icon and once with text.
            sTemp2 = "<a href=\"" + HtmlAttributeEncode(sTemp1 + "&ixPageNum=" + (ixPageNum - 1)) + "\">%1</a>";
            sTemp3 = "<a href=\"" + HtmlAttributeEncode(sTemp1 + "&ixPageNum=" + (ixPageNum + 1)) + "\">%1</a>";
            sPrev = "";
            if ((ixPageNum > 0))
            {
                sPrev = Swap1(sTemp2, Response.PictureOf(LeftArrowIcon)) + Swap1(sTemp2, FB_PREV);
            }
            sNext = "";
            // Next is offered while the total is approximate with a real max, or while later pages
            // exist.
            if ((cMax != -1 && !fTotalIsExact) || ixPageNum < (cPageTotal - 1))
            {
                sNext = Swap1(sTemp3, FB_NEXT) + Swap1(sTemp3, Response.PictureOf(RightArrowIcon));
            }
            if ((Strings.Len(sPrev) == 0 && Strings.Len(sNext) == 0))
            {
                return;
            }
            else
            {
                // The displayed page number is 1-based and clamps a negative index to page 1.
                sPerm = Swap2((fTotalIsExact ? FB_PAGE_OF : FB_PAGE_OF_ABOUT), Conversion.CStr((ixPageNum < 0 ? 0 : ixPageNum) + 1), Conversion.CStr(cPageTotal));
                Response.Write("<tr class=\"header\"><th class=\"caption\" colspan=2>");
                Response.Write(sPrev);
                Response.Write(" ");
                Response.Write(sPerm);
                Response.Write(" ");
                Response.Write(sNext);
                Response.Write("</th></tr>");
            }
        }

        /// <summary>
        /// Writes three summary rows. The remaining estimate also goes in a hidden span as raw
        /// hours next to its formatted text.
        /// </summary>
        internal void EstimateSummary(int cBugsWithNoEstimate, double totalEstimate, double totalElapsed)
        {
            SummaryRowNoClean(FB_BUGZ_NO_ESTIMATE, "<span id=\"idCaseTotalNoEst\">" + Conversion.CStr(cBugsWithNoEstimate) + "</span>");
            SummaryRowNoClean(FB_TOTAL_ESTIMATE_REMAINING, "<span id=\"idHrsTotalRemaining\" style=\"display:none;\">" + totalEstimate + "</span><span id=\"idTotalRemaining\">" + SFromHours(totalEstimate) + "</span>");
            // Unlike the two rows above, this row is written through SummaryRow rather than
            // SummaryRowNoClean.
            SummaryRow(FB_TOTAL_ELAPSED, SFromHours(totalElapsed));
        }

        /// <summary>
        /// Returns the value before incrementing the referenced variable; for x of 4 it returns 4
        /// and leaves x at 5.
        /// </summary>
        internal int PostInc(ref int x)
        {
            int PostIncRet = 0;
            PostIncRet = x;
            x++;
            return PostIncRet;
        }
    }


}
