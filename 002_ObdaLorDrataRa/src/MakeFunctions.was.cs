/*
 * Writes the HTML for the navigation bars and banners, and builds XML replies whose elements carry
 * HTML or script for the browser to swap in. RawNavMainLinksCacheable picks each main link by the
 * current user's permissions. NavMainLinksCacheable wraps that output in an optional fragment
 * cache, so the checks run only on a miss. NavBar and PlatformNavBar wrap their banners in a
 * tbFull div, and BelowBanner and BelowBannerEnd add the user menus and admin notices. The
 * remaining methods write a delete-attachment confirmation form and the XML pieces for a case's
 * fields, events and quoted email text.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Linq;
    using Wasabi.Runtime;
    using Wasabi.Runtime.Functional;
    
    
    internal partial class __Global : GlobalBase {

        /// <summary>
        /// Caption passed to DlgBegin for the delete-attachment dialog in DeleteFilePage.
        /// </summary>
        public string FB_DELETE_FILE_CONFIRM;

        public string FB_DISCUSS;

        public string FB_FILTERS;

        /// <summary>
        /// Written as the title attribute of the list link that only users who can read a project
        /// get.
        /// </summary>
        public string FB_LIST_TITLE;

        public string FB_MENU_REPORTS;

        public string FB_NEW_BUG_TITLE;

        public string FB_REPORTS_TITLE;

        public string FB_SCHEDULES;

        public string FB_SEND_EMAIL_TITLE;

        /// <summary>
        /// Used as both title and visible text of the ticket link shown to users who can't read any
        /// project.
        /// </summary>
        public string FB_TICKET_TITLE;

        public string FB_WIKI_TITLE;

        /// <summary>
        /// This dependency list matches the one NavMainLinksCacheable passes to the fragment
        /// cache's Store, so keep the two in step when links for new object kinds are added.
        /// </summary>
        [UseAlias()]
        [Picture()]
        [CodeGenerator("Cacheable", "Filter, Project, DiscussGroup, Wiki")]
        internal void RawNavMainLinksCacheable() {
            CProject oProject = null;
            bool fRead = false;
            bool fWriteAtLeastOneProject = false;
            bool fCreateInAtLeastOneProject = false;
            CProjectList oProjects = null;
            CDiscussGroup oDiscuss = null;
            CWiki oWiki = null;
            oProject = new CProject();
            // The three permission checks run once and are reused: fRead gates three separate
            // blocks below, and the write flag gates two.
            fRead = CanReadAtLeastOneProject();
            fWriteAtLeastOneProject = CanWriteAtLeastOneProject();
            fCreateInAtLeastOneProject = CanCreateInAtLeastOneProject();
            // Readers get the full list page. Users who can't read split two ways: community users
            // go to pgCommunityList (id Menu_List), and everyone else goes to pgPublicViewForm (id
            // Menu_View).
            if (fRead) {
                Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgList\" title=\"");
                Response.Write(FB_LIST_TITLE);
                Response.Write("\" ");
                Response.Write("id=\"Menu_List\">");
                Response.Write(FB_LIST);
                Response.Write("</a> ");
            }
            else {
                if (IsCommunityUser(null)) {
                    Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgCommunityList\" id=\"Menu_List\" title=\"");
                    Response.Write(FB_TICKET_TITLE);
                    Response.Write("\">");
                    Response.Write(FB_TICKET_TITLE);
                    Response.Write("</a> ");
                }
                else {
                    Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgPublicViewForm\" id=\"Menu_View\" title=\"");
                    Response.Write(FB_TICKET_TITLE);
                    Response.Write("\">");
                    Response.Write(FB_TICKET_TITLE);
                    Response.Write("</a> ");
                }
            }
            // Users with write access get the full editor with command=new. Users who can only
            // create get the public edit page. Users with neither get no New link. The &amp; is
            // the HTML-encoded ampersand that an attribute value needs.
            if (fWriteAtLeastOneProject) {
                Response.Write("<a class=\"navlink\" href=\"default.asp?command=new&amp;pg=pgEditBug\" id=\"Menu_New\" " +
                        "title=\"");
                Response.Write(FB_NEW_BUG_TITLE);
                Response.Write("\">");
                Response.Write(FB_NEW_BUG);
                Response.Write("</a> ");
            }
            else {
                if (fCreateInAtLeastOneProject) {
                    Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgPublicEdit\" id=\"Menu_New\" title=" +
                            "\"");
                    Response.Write(FB_NEW_BUG_TITLE);
                    Response.Write("\">");
                    Response.Write(FB_NEW_BUG);
                    Response.Write("</a> ");
                }
            }
            // The email link needs both write access to some project and a site able to send
            // email; either check failing hides it.
            if (fWriteAtLeastOneProject && CanSiteSendEmail()) {
                Response.Write("<a class=\"navlink\" href=\"default.asp?command=newemail&amp;pg=pgEditBug\" id=\"Menu_Email\"" +
                        " title=\"");
                Response.Write(FB_SEND_EMAIL_TITLE);
                Response.Write("\">");
                Response.Write(FB_SEND_EMAIL);
                Response.Write("</a> ");
            }
            if (fRead) {
                Response.Write("<a class=\"navlink menu\" href=\"default.asp?pg=pgFilter\" ");
                Response.Write("id=\"Menu_Filter\" ");
                // In JavaScript, || runs each call in turn until one returns a truthy value, so
                // the menu-browsing calls run only while the ones before them return falsy. The
                // value of the whole chain decides whether the browser also follows the href.
                Response.Write("onclick=\"javascript: preFilterPopup(); return theMgr.showPopup(\'filterPopup\', this, 0, th" +
                            "is.offsetHeight + 2,null,true) || KeyManager.browseMenus(\'mainnav\') || KeyManager.o" +
                            "MenuBrowser.setElCurrent(this) || KeyManager.browsePopup(\'filterPopup\');\" ");
                Response.Write("title=\"");
                Response.Write(FB_SAVED_FILTER_LIST);
                Response.Write("\">");
                Response.Write(FB_FILTERS);
                Response.Write("</a> ");
                // The popup markup that showPopup('filterPopup') opens is written right here by
                // NavBarFilterMenu, inside its own span, so it sits in the same output.
                Response.Write("<span id=\"filterMenuContainer\">");
                this.NavBarFilterMenu();
                Response.Write("</span>");
            }
            if (fRead) {
                oProjects = new CProjectList();
                // With at least one project, the link becomes a popup menu followed by
                // NavBarSchedulesMenu's markup. With zero projects, a plain link to the same
                // pgProjects page is written under the reports label, with no popup markup.
                if ((oProjects.Count() > 0)) {
                    Response.Write("<a class=\"navlink menu\" href=\"default.asp?pg=pgProjects\" ");
                    Response.Write("id=\"Menu_Reports\" ");
                    Response.Write("onclick=\"javascript:return theMgr.showPopup(\'projectPopup\', this, 0, this.offsetH" +
                            "eight + 2,null,true) || KeyManager.browseMenus(\'mainnav\') || KeyManager.oMenuBrows" +
                            "er.setElCurrent(this) || KeyManager.browsePopup(\'projectPopup\');\" ");
                    Response.Write(">");
                    Response.Write(FB_SCHEDULES);
                    Response.Write("</a> ");
                    this.NavBarSchedulesMenu();
                }
                else {
                    Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgProjects\" ");
                    Response.Write("id=\"Menu_Reports\" ");
                    Response.Write("title=\"");
                    Response.Write(FB_REPORTS_TITLE);
                    Response.Write("\">");
                    Response.Write(FB_MENU_REPORTS);
                    Response.Write("</a> ");
                }
            }
            oDiscuss = new CDiscussGroup();
            // Same pattern as wikis below. If at least one group is readable, a popup link plus
            // its menu is written. Otherwise only admins get a plain link, and a non-admin with
            // zero readable groups gets no Discuss link at all.
            if ((oDiscuss.CountReadable() > 0)) {
                Response.Write("<a class=\"navlink menu\" href=\"default.asp?pg=pgDiscussGroups\" ");
                Response.Write("onclick=\"javascript:return theMgr.showPopup(\'discussPopup\', this, 0, this.offsetHeight + " +
                        "2,null,true) || KeyManager.browseMenus(\'mainnav\') || KeyManager.oMenuBrowser.setEl" +
                        "Current(this) || KeyManager.browsePopup(\'discussPopup\');\" ");
                Response.Write("id=\"Menu_Discuss\" title=\"");
                Response.Write(FB_DISCUSSION_GROUPS);
                Response.Write("\">");
                Response.Write(FB_DISCUSS);
                Response.Write("</a> ");
                this.NavBarDiscussMenu();
            }
            else {
                if (IsAdmin(null)) {
                    Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgDiscussGroups\" id=\"Menu_Discuss\" title=" +
                            "\"");
                    Response.Write(FB_DISCUSSION_GROUPS);
                    Response.Write("\">");
                    Response.Write(FB_DISCUSS);
                    Response.Write("</a> ");
                }
            }
            oWiki = new CWiki(null);
            // A count of one or more readable wikis gives the popup version, followed by
            // NavBarWikiMenu's markup. A count of zero shows a plain link to pgListWikis, and only
            // to admins.
            if ((oWiki.CountReadable() > 0)) {
                Response.Write("<a class=\"navlink menu\" onclick=\"javascript:return theMgr.showPopup(\'wikiPopup\', this, " +
                        "0, this.offsetHeight + 2,null,true) || KeyManager.browseMenus(\'mainnav\') || KeyMana" +
                        "ger.oMenuBrowser.setElCurrent(this) || KeyManager.browsePopup(\'wikiPopup\');\" ");
                Response.Write("href=\"default.asp?pg=pgListWikis\" id=\"Menu_Wiki\" title=\"");
                Response.Write(FB_WIKI_TITLE);
                Response.Write("\">");
                Response.Write(FB_WIKI);
                Response.Write("</a> ");
                this.NavBarWikiMenu();
            }
            else {
                if (IsAdmin(null)) {
                    Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgListWikis\" id=\"Menu_Wiki\" title=\"");
                    Response.Write(FB_WIKI_TITLE);
                    Response.Write("\">");
                    Response.Write(FB_WIKI);
                    Response.Write("</a> ");
                }
            }
        }

        /// <summary>
        /// Platform counterpart of NavBar. It uses the platform banner methods and skips
        /// BelowBanner's user menus, calling only BelowBannerEnd for the notices. FixIEReflow is
        /// given the id of the div just closed.
        /// </summary>
        [Picture()]
        internal void PlatformNavBar() {
            Response.Write("<div id=\"tbFull\">");
            this.AboveBannerPlatform();
            this.MainBannerPlatform();
            this.BelowBannerEnd();
            Response.Write("</div>");
            this.FixIEReflow("tbFull");
        }

        [Picture()]
        internal void NavBar(bool? fArticleBar = null, bool? fWikiDraft = null) {
            // A caller passing nothing, or null, gets false for both flags, so BelowBanner always
            // receives plain bools.
            if (!fArticleBar.HasValue) {
                fArticleBar = false;
            }
            if (!fWikiDraft.HasValue) {
                fWikiDraft = false;
            }
            Response.Write("<div id=\"tbFull\">");
            this.AboveBanner();
            this.MainBanner();
            this.BelowBanner(fArticleBar.Value, fWikiDraft.Value);
            Response.Write("</div>");
            this.FixIEReflow("tbFull");
        }

        /// <summary>
        /// The belowBanner div and the popups after it are written only for a signed-in user. The
        /// wiki article bar depends only on fArticleBar, and BelowBannerEnd always runs, so its
        /// notices appear for anonymous visitors too.
        /// </summary>
        internal void BelowBanner(bool fArticleBar, bool fWikiDraft) {
            bool fAnyUser = false;
            bool fWorkingOnAnyAndCanWrite = false;
            fAnyUser = IsAnyUser();
            if (fAnyUser) {
                Response.Write("<div id=\"belowBanner\">");
                // Only users who can write to at least one project get the Working On menu link.
                if (CanWriteAtLeastOneProject()) {
                    this.WorkingOnMenu();
                }
                if (IsAnyUser()) {
                    Response.Write("<a class=\"navlink menu\" href=\"default.asp?pg=pgFavorites\" id=\"Menu_Favorites\" ");
                    // The third true passed to showPopup and the final FavoritesList.onPopupShow()
                    // call set this link apart from the main-nav menus. Its popup markup comes
                    // from NavBarFavoritesMenu further down.
                    Response.Write("onclick=\"javascript:return theMgr.showPopup(\'favoritesPopup\', this, 0, this.offsetHeigh" +
                            "t + 2,null,true,true) || KeyManager.browseMenus(\'belowBanner\') || KeyManager.oMenu" +
                            "Browser.setElCurrent(this) || FavoritesList.onPopupShow();\" title=\"");
                    Response.Write(FB_STARRED_TITLE);
                    Response.Write("\"><span class=\"star\">");
                    Response.Write(FB_STARRED);
                    Response.Write("</span></a>");
                }
                Response.Write("</div>");
            }
            if (fArticleBar) {
                this.ShowWikiArticleBar(fWikiDraft);
            }
            if (fAnyUser) {
                // Inside this block fAnyUser is already true, so this comes down to the same write
                // check made for the Working On link above.
                fWorkingOnAnyAndCanWrite = (fAnyUser && CanWriteAtLeastOneProject());
                if (fWorkingOnAnyAndCanWrite) {
                    // The popup shell holds only a loading label. AlaCartePopupContent produces an
                    // element named sHTML_workingOnPopup, which matches this popup's name.
                    this.PopupBegin("workingOnPopup", true, null);
                    Response.Write("&nbsp;");
                    Response.Write(FB_LOADING);
                    Response.Write("&nbsp;");
                    this.PopupEnd("workingOnPopup", true, "resetWorkingOnMenu");
                }
                this.NavBarFavoritesMenu();
            }
            this.BelowBannerEnd();
        }

        internal void BelowBannerEnd() {
            // Admin notices need both a signed-in user and IsAdmin. A null ixUser and fSAPI are
            // passed, so the callees decide which user they apply to.
            if (IsAnyUser()) {
                int? ixUser = null;
                if (IsAdmin(ixUser)) {
                    bool? fSAPI = null;
                    if (this.TooManyUsers(fSAPI, ixUser)) {
                        this.NavBarTooManyUsers();
                    }
                    this.SupportContractMessage();
                    this.NewVersionMessage();
                }
                // The clearing div is written only for signed-in users. The failed action-token
                // message and the page notifications follow for every visitor.
                Response.Write("<div class=\"clear\">&nbsp;</div>");
            }
            this.ShowFailedActionTokenCheck();
            this.ShowPageNotifications();
        }

        /// <summary>
        /// AlaCarteStart and AlaCarteStop bracket every element written here, so any new popup
        /// element belongs between them. Elements for the settings, admin and extras popups are
        /// always written. The Working On popup and the list-page popups need a normal user, and
        /// the list popups also need fList.
        /// </summary>
        internal void AlaCartePopupContent(string sBugs, bool fPgFavorites, bool fList, string sURLEncodedSearchString, 
                bool fPlatformChrome) {
            this.AlaCarteStart();
            this.FavoritesPopupAlaCarte(fPgFavorites, false);
            if (IsNormalUser(null)) {
                // Response.PictureOf runs the given method with the listed arguments and returns
                // what it wrote as a value instead of sending it out. This is what lets each
                // popup's HTML be wrapped in a CDATA element.
                this.XMLCDataElement("sHTML_workingOnPopup", Response.PictureOf<int?, bool?, bool?>(this.WorkingOnMenuContents, 
                                IxBugFromSBugs(sBugs), null, null));
            }
            this.XMLCDataElement("sHTML_settingsPopup", Response.PictureOf(this.SettingsMenuContents));
            this.XMLCDataElement("sHTML_adminPopup", Response.PictureOf<bool>(this.AdminMenuContents, fPlatformChrome));
            this.XMLCDataElement("sHTML_extrasPopup", Response.PictureOf<bool?>(this.ExtrasContent, true));
            if (fList) {
                if (IsNormalUser(null)) {
                    this.RefineFilterPopupsAlaCarte();
                    this.XMLCDataElement("sHTML_columnPopup", Response.PictureOf<string>(this.DlgColumnPopup, "columnPopup"));
                    this.XMLCDataElement("sHTML_gridEstimate", Response.PictureOf(this.GridEstimateBoxContent));
                    this.XMLCDataElement("sJS_gridEstimate", Response.PictureOf(this.GridEstimateBoxJS));
                    this.XMLCDataElement("sJS_gridSetMilestone", Response.PictureOf(SetMilestoneDialog.SetMilestoneDialogJS));
                }
            }
            this.AlaCarteStop();
        }

        [Picture()]
        internal void NavMainLinksCacheable() {
            // sArgs is always empty here, so the cache key varies only with FB_LANGUAGE. For a
            // language value "xx", the key is the MD5 of "xx:".
            string sCacheableFragmentName = null;
            string sArgs = null;
            object vFragment = null;
            string sCacheKey = null;
            sCacheableFragmentName = "NavMainLinksCacheable";
            sArgs = "";
            // With no fragment cache set up, the links are rendered on every call.
            if ((this.g_oFragmentCache == null)) {
                vFragment = Response.PictureOf(this.RawNavMainLinksCacheable);
            }
            else {
                sCacheKey = this.MD5Hash((this.FB_LANGUAGE + (":" + sArgs)));
                // On a miss, Retrieve returns false and vFragment is filled by rendering. The
                // result is then stored under the same name and key with the dependency list, and
                // with the same 2 and false arguments used for Retrieve. On a hit, vFragment comes
                // back through the ref argument.
                if (!this.g_oFragmentCache.Retrieve(sCacheableFragmentName, sCacheKey, ref vFragment, 2, false)) {
                    vFragment = Response.PictureOf(this.RawNavMainLinksCacheable);
                    this.g_oFragmentCache.Store(sCacheableFragmentName, sCacheKey, vFragment, "Filter, Project, DiscussGroup" +
                                ", Wiki", 2, false);
                }
            }
            // The output is written the same way whether it came from the cache or from rendering,
            // so callers can't tell which path was taken.
            Response.Write(Conversion.CStr(vFragment));
        }

        internal void pageComposition_was() {
        }

        /// <summary>
        /// Writes a POST form that returns to pgEditBug with pre=preDeleteFile and command=view,
        /// wrapping a confirmation dialog. ixBugEvent and ixBug come from the loaded event, while
        /// ixAttachment is copied straight from the request. The Dlg calls must stay nested in
        /// order: Begin, ItemBegin, ItemEnd, OKCancel, End.
        /// </summary>
        internal void DeleteFilePage() {
            CBugEvent oBugEvent = null;
            CAttachment oAttachment = null;
            oBugEvent = new CBugEvent();
            oBugEvent.Load(this.IntRequest("ixBugEvent", null));
            Response.Write("\r\n\r\n\t<form action=\"default.asp\" method=\"post\">\r\n\r\n\t\t<input type=\"hidden\" nam" +
                        "e=\"pre\" value=\"preDeleteFile\" />\r\n\t\t<input type=\"hidden\" name=\"pg\" value=\"pgEditBug" +
                        "\" />\r\n\t\t<input type=\"hidden\" name=\"ixBugEvent\" value=\"");
            Response.Write(oBugEvent.ixBugEvent);
            Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"ixAttachment\" value=\"");
            Response.Write(this.IntRequest("ixAttachment", null));
            Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"ixBug\" value=\"");
            Response.Write(oBugEvent.ixBug);
            Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"command\" value=\"view\" />\r\n\r\n\t\t");
            this.DlgBegin(this.FB_DELETE_FILE_CONFIRM);
            this.DlgItemBegin("&nbsp;");
            oAttachment = new CAttachment();
            oAttachment.Load(this.IntRequest("ixAttachment", null));
            // Swap1 inserts the attachment's file name, after UnicodeClean, into the confirmation
            // text.
            Response.Write(this.Swap1(this.FB_SURE_DELETE, this.UnicodeClean(oAttachment.sFileName)));
            this.DlgItemEnd();
            this.DlgOKCancel();
            this.DlgEnd();
            Response.Write("\r\n\r\n\t</form>\r\n\r\n");
        }

        internal void deleteFile_was() {
        }

        /// <summary>
        /// If the case can't be read, nothing is written. Otherwise three elements are produced:
        /// the latest event's HTML, that event's number, and a BugFieldsJS element holding only the
        /// literal text window.goBug.
        /// </summary>
        internal void BugChangeMinimal() {
            bool fMostRecentEventFirst = false;
            int ixBugEventLatest = 0;
            CBug goBug = null;
            CBugEvent oThisBugEvent = null;
            fMostRecentEventFirst = (1 == this.IntRequest("fMostRecentEventFirst", null));
            ixBugEventLatest = this.GlobalIntRequest("ixBugEventLatest");
            goBug = new CBug();
            goBug.Load(Conversion.CStr(this.IntRequest("ixBug", null)));
            if (goBug.CanRead()) {
                ixBugEventLatest = goBug.ixBugEventLatest;
                this.XMLCDataStart("BugEventHTML");
                oThisBugEvent = new CBugEvent();
                // Only the newest event is rendered, found through the case's ixBugEventLatest.
                // Earlier events aren't included.
                oThisBugEvent.Load(goBug.ixBugEventLatest);
                this.BugViewBugEvent(oThisBugEvent);
                oThisBugEvent = null;
                this.XMLCDataStop("BugEventHTML");
                this.XMLElement("ixBugEventLatest", Conversion.CStr(goBug.ixBugEventLatest));
                this.XMLCDataStart("BugFieldsJS");
                Response.Write("window.goBug");
                this.XMLCDataStop("BugFieldsJS");
            }
            goBug = null;
        }

        /// <summary>
        /// Writes one event's email body as a QuotedText CDATA element. ParseEmail is called before
        /// msgEmail is read, and the text passes through TranslateTextIntoLinksEmail with the event
        /// and case numbers before it is written.
        /// </summary>
        internal void QuotedEmailAlaCarte(int ixBugEvent) {
            CBugEvent oThisBugEvent = null;
            oThisBugEvent = new CBugEvent();
            oThisBugEvent.Load(ixBugEvent);
            oThisBugEvent.ParseEmail();
            this.XMLCDataStart("QuotedText");
            Response.Write(this.TranslateTextIntoLinksEmail(oThisBugEvent.ixBugEvent, this.GetMessageTextByMsg(oThisBugEvent.msgEmail, false, true), 
                            true, oThisBugEvent.ixBug));
            this.XMLCDataStop("QuotedText");
        }

        /// <summary>
        /// Builds the XML reply that refreshes a case edit form. Everything depends on whether the
        /// first case in sBugs can be read; if it can't, no element is written. The elements come
        /// out in a fixed order: fields HTML, fields JS, duplicate JS, the JS from
        /// BugViewBugScoutInfo, and hidden fields. Then come the optional events, sCommand, the
        /// optional latest event and see-also HTML, and finally ixBugEventLatest.
        /// </summary>
        internal void BugFieldsAlaCarte(bool bBugChangedThisPageLoad) {
            CPerson oMe = null;
            string[] aBugs;
            CBug goBug = null;
            int iBug = 0;
            bool fMultiEdit = false;
            bool fIsSafeToCommit = false;
            int ixBugEventEditor = 0;
            string sSmartDefaultValue = null;
            CBug[] aBugMulti = null;
            string sHTML = null;
            WasabiDictionary<string> oFieldMap;
            bool fEvents = false;
            CBugEvent oThisBugEvent = null;
            string sHTML2 = null;
            oMe = this.GetMe();
            // An empty sBugs gives no element: no case is loaded, so none is readable.
            aBugs = Strings.Split(this.sBugs, ",", null, null);
            goBug = new CBug();
            if (aBugs.Length > 0) goBug.Load(aBugs[0]);
            if (goBug.CanRead()) {
                iBug = this.BugCount(this.sBugs);
                // If BugCount reports 3 cases, fMultiEdit is true and the see-also block near the
                // end is skipped. A single case leaves it false.
                fMultiEdit = (iBug > 1);
                fIsSafeToCommit = true;
                sHTML = "";
                // When errMain holds text, an error tip is rendered first and the field HTML is
                // appended after it in the same element.
                if ((Strings.Len(this.errMain) > 0)) {
                    sHTML = Response.PictureOf<string, string, bool>(this.BugTip, this.FB_ERROR_BUG_EDIT_TITLE, this.UnicodeClean(this.errMain), 
                                true);
                }
                // This call must come before BugFieldsSub and RenderHiddenFields. It can change
                // sCommand, aBugMulti, fIsSafeToCommit, ixBugEventEditor and sSmartDefaultValue by
                // ref, and the later calls read sCommand, aBugMulti and ixBugEventEditor.
                this.ConsolidateBugFields(goBug, oMe, ref this.sCommand, aBugs, ref aBugMulti, 0, ref fIsSafeToCommit, ref ixBugEventEditor, ref sSmartDefaultValue, null);
                sHTML = (sHTML + Response.PictureOf<CBug, CPerson, string, bool, bool, string[], CBug[], int, string>(this.BugFieldsSub, goBug, oMe, this.sCommand, fMultiEdit, false, aBugs, aBugMulti, goBug.ixBugEventLatest, null));
                this.XMLCDataElement("BugFieldsHTML", sHTML);
                oFieldMap = this.CreateFieldMap(false, this.sCommand);
                this.XMLCDataElement("BugFieldsJS", Response.PictureOf(goBug.Serialize));
                this.XMLCDataElement("BugFieldsDupJS", Response.PictureOf<WasabiDictionary<string>, string, bool?>(this.BugViewDuplicatesOfRow, oFieldMap, this.sBugs, true));
                this.XMLCDataElement("BugFieldsScoutJS", Response.PictureOf<string, string, bool?>(this.BugViewBugScoutInfo, "Edit", this.sBugs, true));
                this.XMLCDataElement("HiddenFieldsHTML", Response.PictureOf(this.RenderHiddenFields, this.sCommand, goBug, this.sBugs, 0, 0, ixBugEventEditor, false, false));
                // Events are re-sent when errMain holds text, or when OK was the cancel label and
                // the case moved on meanwhile. For example, if the form posted ixBugEventLatest 40
                // and the case's latest is now 42, a cancel re-sends them. If the latest is still
                // 40, a cancel doesn't.
                fEvents = ((Strings.Len(this.errMain) > 0) 
                            || ((this.Request["OK"] == this.FB_CANCEL) 
                            && !(goBug.ixBugEventLatest == this.IntRequest("ixBugEventLatest", null))));
                if (fEvents) {
                    this.XMLCDataElement("BugEventsHTML", Response.PictureOf<string, bool, string, WasabiDictionary<string>, CBug, bool, bool, bool, bool?, string>(this.BugViewBugEvents, this.sCommand, fMultiEdit, this.sBugs, oFieldMap, goBug, !oMe.fMostRecentEventFirst, false, false, null, null));
                }
                this.XMLElement("sCommand", this.sCommand);
                // A single new event is sent only when the case changed on this load and the full
                // event list wasn't already sent, so the same event isn't written twice.
                if ((bBugChangedThisPageLoad && !fEvents)) {
                    oThisBugEvent = new CBugEvent();
                    oThisBugEvent.Load(goBug.ixBugEventLatest);
                    this.XMLCDataElement("BugEventHTML", Response.PictureOf<CBugEvent, string, string, string>(this.BugViewBugEvent, oThisBugEvent, null, null, null));
                    oThisBugEvent = null;
                }
                // See-also HTML applies only to a single case and is sent only when
                // BugViewRelationInfo returns non-empty text.
                if ((bBugChangedThisPageLoad && !fMultiEdit)) {
                    sHTML2 = Response.PictureOf<string, bool?>(this.BugViewRelationInfo, this.sBugs, false);
                    if ((Strings.Len(sHTML2) > 0)) {
                        this.XMLCDataElement("SeeAlsoHTML", sHTML2);
                    }
                }
                this.XMLElement("ixBugEventLatest", Conversion.CStr(goBug.ixBugEventLatest));
            }
            goBug = null;
            oMe = null;
        }
    }
}
