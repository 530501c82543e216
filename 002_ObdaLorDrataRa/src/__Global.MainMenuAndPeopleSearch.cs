/*
 * Renders HTML fragments straight into Response for the main menu and for the people admin list.
 * The main menu parts are the help sidebar, the welcome teaser, tasks, discussion groups and
 * wikis, plus older-style task, admin, assistance and saved-filter sections. The saved-filter list
 * can be served from a fragment cache through a wrapper that captures its output with PictureOf.
 * For people, PeopleSearchUI writes a GET form with pg=pgPeople, fRefine=1, a fPeopleStatus radio
 * valued 1 to 3 and three type checkboxes. ListPeopleAlaCarte reads those same fields back, runs
 * the person query, and writes the result inside a CDATA section. Because everything is written as
 * it is produced, the order of calls is the order of the HTML.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Web;
using ObdaLor.Core;
namespace ObdaLor.DrataRa
{
    internal partial class __Global
    {
        internal void HelpMenu()
        {
            // SideBarBegin opens the sidebar that SideBarEnd closes at the end, so the list and
            // the version text must stay between the two calls.
            SideBarBegin(true);
            // The help link has both an href and an onclick handler; when popHelpWin returns false
            // the browser skips the href, otherwise it follows it as a normal link.
            Response.Write("\r\n\t<ul class=\"menu\">\r\n\r\n\t\t<li>\r\n\t\t\t<a href=\"http://dratara.stackexchange.com/questions/tagged/documentation\" onclick=\"return popHelpWin(event, 'http://dratara.stackexchange.com/questions/tagged/documentation');\">");
            Response.Write(FB_DRATARA_HELP);
            Response.Write("</a>\r\n\t\t</li>\r\n\t\t<li>\r\n\t\t\t<a href=\"http://www.obdalor.com\">");
            Response.Write(FB_ON_THE_WEB);
            Response.Write("</a>\r\n\t\t</li>\r\n\t\t<li>\r\n\t\t\t<a href=\"http://dratara.stackexchange.com\">");
            Response.Write(FB_FB_DISCUSSION_GROUP);
            Response.Write("</a>\r\n\t\t</li>\r\n");
            // Upgrade Link
            Response.Write("\r\n\t\t<li>\r\n\t\t\t<a href=\"default.asp?pg=pgUpdates\">");
            Response.Write(FB_CHECK_FOR_UPDATES);
            Response.Write("</a>\r\n\t\t</li>\r\n");
            Response.Write("\r\n\t\t<li>\r\n\t\t\t<a href=\"default.asp?pg=pgAbout\">");
            Response.Write(FB_ABOUT);
            Response.Write("</a>\t\t\r\n\t\t</li>\r\n\t</ul> \r\n\t");
            VersionAndCopyright();
            SideBarEnd();
        }
        internal void MainMenuWelcome()
        {
            string sTeaserDrataRa;
            string sTeaserEmail;
            string sTeaserWiki;
            string sTeaserDiscuss;
            string sTeaser;
                        // Each teaser is picked at random from its array, so the welcome paragraph
                        // can differ from one page load to the next.
                        sTeaserDrataRa = this.GetRandomTeaser(this.FB_TEASER_DRATARA);
                    // {customer} tracks bugs with DrataRa [0]
                    sTeaserDrataRa = this.InsertURL(("[" + sTeaserDrataRa + "]"), "http://www.obdalor.com/DrataRa/projectmanagement.html");
                        sTeaserEmail = this.GetRandomTeaser(this.FB_TEASER_EMAIL);
                    // email keep customers informed [1]
                    sTeaserEmail = this.InsertURL(("[" + sTeaserEmail + "]"), "http://www.obdalor.com/DrataRa/email.html");
                        sTeaserWiki = this.GetRandomTeaser(this.FB_TEASER_WIKI);
                    // organize facts in a wiki [2]
                    sTeaserWiki = this.InsertURL(("[" + sTeaserWiki + "]"), "http://www.obdalor.com/DrataRa/wiki.html");
                        sTeaserDiscuss = this.GetRandomTeaser(this.FB_TEASER_DISCUSS);
                    // use discussion groups [3]
                    sTeaserDiscuss = this.InsertURL(("[" + sTeaserDiscuss + "]"), "http://www.obdalor.com/DrataRa/discuss.html");
                        // Swap4 places the four linked teasers into the FB_WHOLE_TEASER template,
                        // in the order shown by the numbers in the comments above.
                        sTeaser = this.Swap4(this.FB_WHOLE_TEASER, sTeaserDrataRa, sTeaserEmail, sTeaserWiki, sTeaserDiscuss);
                    Response.Write("\r\n\t<div class=\"head\">\r\n\t\t<h1 class=\"welcome\">");
            // The welcome heading and the teaser are built before anything is written, so a
            // failure while building them leaves no partial head div.
            Response.Write(this.InsertURL(this.FB_WELCOME_TO_DRATARA, "http://www.obdalor.com/DrataRa/"));
            Response.Write("</h1>\r\n\t\t<p id=\"idTeaserParagraph\">");
            Response.Write(sTeaser);
            Response.Write("</p>\r\n\t</div>\r\n");
        }
        internal void MainMenuTasks()
        {
            bool fCommunity;
            Response.Write("\r\n\t<h2>");
            Response.Write(this.FB_TASKS);
            Response.Write("</h2>\r\n\t\r\n\t");
            // The new-case link is written only when the person may create cases in at least one
            // project; the status link below is always written.
            if (this.CanCreateInAtLeastOneProject())
            {
                Response.Write("\r\n\t\t<li>\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_ENTER_NEW_BUG, "default.asp?pg=pgPublicEdit"));
                Response.Write("\r\n\t\t</li>\r\n\t");
            }

            Response.Write("\r\n\r\n\t<li>\r\n\t\t");
            // Community users only get the community case list when AllowAnyCommunityAccess also
            // agrees for their person ID; every other user is sent to the public view form.
            fCommunity = this.IsCommunityUser(null) && CProject.AllowAnyCommunityAccess(this.GetPersonID(), 1);
            Response.Write("\r\n\t\t");
            Response.Write(this.InsertURL(this.FB_CHECK_CASE_STATUS, fCommunity ? "default.asp?pg=pgCommunityList" : "default.asp?pg=pgPublicViewForm"));
            Response.Write("\r\n\t</li>\r\n");
        }
        internal void MainMenuDiscuss(bool? fStandalone = null)
        {
            CDiscussGroup o;
            bool fAnyReadable;
            bool fAnyGroups;
            string sTagLine;
            // A missing argument is treated as false, so a plain MainMenuDiscuss() call renders
            // the embedded form with an h2 heading rather than the standalone headline.
            if (!fStandalone.HasValue) fStandalone = false;
                        o = new CDiscussGroup();
                    // Both counts are taken up front: readable groups decide whether a list is
                    // written, and the total count only chooses the message shown in standalone
                    // mode.
                    fAnyReadable = o.CountReadable() > 0;
                    fAnyGroups = o.CountGroups() > 0;
                    
                    // In standalone mode the headline is written even when no group is readable,
                    // so the explanatory message below always has a title.
                    if (fStandalone.Value)
                    {
                        Response.Write("<p class=\"headline\">");
                        Response.Write(this.FB_DISCUSSION_GROUPS);
                        Response.Write("</p>");
                    }

                    if (fAnyReadable)
                    {
                        o.ListActive();
                        
                        // The h2 heading is written only inside the readable branch, so in
                        // embedded mode nothing at all appears when no group can be read.
                        if (!fStandalone.Value)
                        {
                            Response.Write("<h2>");
                            Response.Write(this.FB_DISCUSSION_GROUPS);
                            Response.Write("</h2>");
                        }

                        while (o.GetNext())
                        {
                            Response.Write("<li><a href=\"default.asp?");
                            Response.Write(o.sURLName);
                            Response.Write("\">");
                            Response.Write(this.UnicodeClean(o.sFullName));
                            Response.Write("</a>");
                            // The tag line is stored as HTML. It is reduced to its text, cut by
                            // QuickSnip to 100 characters, and cleaned with carriage returns
                            // turned into spaces, so it fits on one list line.
                            if (Wasabi.Runtime.Strings.Len(o.sTagLineHTML) > 0)
                            {
                                sTagLine = ObdaLor.HtmlParser.HtmlParser.ExtractText(o.sTagLineHTML);
                                Response.Write(" - ");
                                Response.Write(this.UnicodeCleanCrToSpace(ObdaLor.Core.Strings.QuickSnip(sTagLine, 100)));
                            }

                            Response.Write("</li>");
                        }

                    }
                    else
                    {
                        // Only standalone mode explains an empty list. Groups that exist but are
                        // all unreadable get one message; having no groups at all gets the
                        // ask-your-admin message.
                        if (fStandalone.Value)
                        {
                            if (fAnyGroups)
                            {
                                Response.Write("<p>" + this.FB_DISCUSS_NONE_ACCESSIBLE + "</p>");
                                                            }
                            else
                            {
                                Response.Write("<p>" + this.FB_NO_GROUPS_ASK_ADMIN + "</p>");
                            }
                        }

                    }
        }
        internal void MainMenuWiki()
        {
            CWiki o;
            bool fAnyReadable;
            CWikiPage oWikiPage;
            string sTagLine;
            o = new CWiki();
            // CountReadable only decides whether the heading and loop run; each wiki is still
            // checked with CanRead inside the loop.
            fAnyReadable = o.CountReadable() > 0;
            if (fAnyReadable)
            {
                o.ListNow(null, "Wiki.sWiki", null);
                
                Response.Write("<h2>");
                Response.Write(this.FB_WIKIS);
                Response.Write("</h2>");
                while (o.MoveNext())
                {
                    // Wikis the person cannot read are skipped silently, so the heading can appear
                    // above fewer items than the query returned.
                    if (o.CanRead())
                    {
                        oWikiPage = new CWikiPage();
                        // The wiki's root page is loaded to get its page ID and revision numbers,
                        // which WikiPageLink needs along with the wiki name.
                        oWikiPage.Load(o.ixWikiPageRoot, null, null, null);
                        Response.Write("\r\n\t\t\t\t<li>\r\n\t\t\t\t");
                        Response.Write(this.WikiPageLink(oWikiPage.ixWikiPage, o.sWiki, oWikiPage.ixRevision, oWikiPage.ixRevisionLastView));
                        Response.Write("\t\r\n\t\t\t\t");
                        // The tag line is handled the same way as in MainMenuDiscuss: its text is
                        // taken out of the HTML, snipped to 100 characters, and carriage returns
                        // become spaces.
                        if (Wasabi.Runtime.Strings.Len(o.sTagLineHTML) > 0)
                        {
                            sTagLine = ObdaLor.HtmlParser.HtmlParser.ExtractText(o.sTagLineHTML);
                            Response.Write(" - ");
                            Response.Write(this.UnicodeCleanCrToSpace(ObdaLor.Core.Strings.QuickSnip(sTagLine, 100)));
                        }

                        Response.Write("\r\n\t\t\t\t</li>\r\n\t\t\t");
                    }

                }

            }
        }
        /// <summary>
        /// Returns one entry of rgTeaser chosen with Rnd, or an empty string when the array has no
        /// elements (UBound below zero).
        /// </summary>
        internal string GetRandomTeaser(string[] rgTeaser)
        {
            string sTeaser;
            //  e.g. "resolve [aggravating support tickets]"
            int r;
            // random integer index
            double dRandSeed;
            sTeaser = "";
            if (Information.UBound(rgTeaser) < 0)
            {
            }
            else
            {
                // Rnd returns a value in [0, 1), so the seed lies in [0, 1000) before it is
                // reduced to an index.
                dRandSeed = Wasabi.Runtime.Math.Rnd() * 1000d;
            // Choose one from rgTeaser() in a pseudo-random functional kind of way.
                r = Conversion.CLng(dRandSeed % Information.UBound(rgTeaser));
                // For example, with four teasers UBound is 3; a seed of 517.3 gives 517.3 % 3 =
                // 1.3, CLng makes that 1, and rgTeaser[1] is returned.
                sTeaser = rgTeaser[r];
            }

            return sTeaser;
        }
        /// <summary>
        /// Writes the older task menu as a run of links separated by br tags, one link per line.
        /// </summary>
        internal void MainMenuNormalOldVersion()
        {
            Response.Write("\r\n\t<h2>");
            Response.Write(this.FB_TASKS);
            Response.Write("</h2>\r\n\r\n\t");
            Response.Write(this.InsertURL(this.FB_LIST_BUGZ, "default.asp?pg=pgList"));
            Response.Write("\r\n\t<br />\r\n\t");
            Response.Write(this.InsertURL(this.FB_ENTER_NEW_BUG, "default.asp?pg=pgEditBug&command=new"));
            Response.Write("\r\n\t<br />\r\n\t");
            // The send-email link appears only when the site is able to send email; the other
            // links are always written.
            if (this.CanSiteSendEmail())
            {
                Response.Write("\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_SEND_EMAIL_MAIN, "default.asp?command=newemail&pg=pgEditBug"));
                Response.Write("\r\n\t\t<br />\r\n\t");
            }

            Response.Write("\r\n\t");
            Response.Write(this.InsertURL(this.FB_CAPTURE_SCREENSHOTS, "default.asp?pg=pgScreenshotDownload"));
            Response.Write("\r\n\t<br />\r\n\t");
            Response.Write(this.InsertURL(this.FB_SEARCH_BUGZ, "default.asp?pg=pgSearch"));
            Response.Write("\r\n\t<br />\r\n\t");
            Response.Write(this.InsertURL(("[" + this.FB_DISCUSSION_GROUPS + "]"), "default.asp?pg=pgDiscussGroups"));
            Response.Write("\r\n\t<br />\r\n\t");
            Response.Write(this.InsertURL(("[" + this.FB_RELEASE_NOTES + "]"), "default.asp?pg=pgListReleaseNotes"));
            Response.Write("\r\n\t<br />\r\n\t");
            Response.Write(this.InsertURL(this.FB_CHANGE_PREFS, "default.asp?pg=pgPrefs"));
            Response.Write("\r\n\t");
            Response.Write(this.InsertURL(this.FB_AND_SNIPPETS, "default.asp?pg=pgSnippets"));
            Response.Write("\r\n\t<br />\r\n");
        }
        /// <summary>
        /// Writes the older administration menu; each link is shown only when its own permission
        /// check passes.
        /// </summary>
        internal void MainMenuAdminOldVersion()
        {
            bool fAdmin;
                        // IsAdmin is read once and reused for both the user-management link and
                        // the configuration block further down.
                        fAdmin = this.IsAdmin(null);
            Response.Write("\r\n\t<h2>");
            Response.Write(this.FB_ADMINISTRATION);
            Response.Write("</h2>\r\n\r\n\t");
            if (fAdmin)
            {
                Response.Write("\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_MANAGE_USERS, "default.asp?pg=pgPeople"));
                Response.Write("\r\n\t\t<br />\r\n\t");
            }

            Response.Write("\r\n\r\n\t");
            // The projects link depends on the security token passing AssertAny for the Project
            // section with the See and Edit flags combined, not on the admin flag.
            if (this.GetSecurityToken().AssertAny(ObdaLor.DrataRa.ACLSection.Project, ObdaLor.DrataRa.SecurityToken.SeeAction | ObdaLor.DrataRa.SecurityToken.EditAction))
            {
                Response.Write("\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_ADD_REMOVE_EDIT_PROJ, "default.asp?pg=pgProjects"));
                Response.Write("\r\n\t\t<br />\r\n\t");
            }

            Response.Write("\r\n\r\n\t");
            if (this.IsMailboxAdmin(-1, null))
            {
                Response.Write("\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_DISPATCHO_EDIT, "default.asp?pg=pgDispatcho"));
                Response.Write("\r\n\t\t<br />\r\n\t");
            }

            Response.Write("\r\n\r\n\t");
            if (this.IsSiteAdmin(this.GetPersonID()))
            {
                Response.Write("\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_GROUP_MANAGE_GROUPS, "default.asp?pg=pgGroups"));
                Response.Write("\r\n\t\t<br />\r\n\t");
            }

            Response.Write("\r\n\r\n\t");
            // Priorities, repositories, working hours, licenses and site configuration are shown
            // only to admins.
            if (fAdmin)
            {
                Response.Write("\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_CONFIG_PRI_MAIN, "default.asp?pg=pgListPriorities"));
                Response.Write("\r\n\t\t<br />\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_MANAGE_REPOS, "default.asp?pg=pgRepositories"));
                Response.Write("\r\n\t\t<br />\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_CONFIGURE_WORKING_HOURS, "default.asp?pg=pgWorkingSchedule&pgBack=pgMain"));
                Response.Write("\r\n\t\t<br />\r\n");
                // The licenses link is written by hand instead of through InsertURL so that it can
                // carry a title attribute.
                Response.Write("<a href=\"default.asp?pg=pgEditLicense\" title=\"");
                Response.Write(this.FB_LICENSES_TITLE);
                Response.Write("\">");
                Response.Write(this.FB_LICENSES);
                Response.Write("</a>");
                Response.Write("\r\n\t\t<br />\r\n\r\n\t\t");
                Response.Write(this.InsertURL(this.FB_CONFIG_SITE, "default.asp?pg=pgSiteConfigure"));
                Response.Write("\r\n\t<br />\r\n\r\n\t");
            }

            Response.Write("\r\n");
        }
        /// <summary>
        /// Renders the saved-filter part of the older main menu. MainMenuListFiltersOldVersion
        /// calls it either directly or on a cache miss, so its HTML may be reused later.
        /// </summary>
        [UseAlias]
        [CodeGenerator("Cacheable", "Filter, Project")]
        [Picture]
        internal void RawMainMenuListFiltersOldVersion()
        {
            RecordSet rs;
            RecordSet rsS;
            CFilterList oFilterList;
            CProject oProject;
            bool fInboxAvailable;
            oFilterList = new CFilterList();
            // The person's private filters and the shared filters come back as two record sets,
            // both of which are closed at the end.
            rs = oFilterList.ListPrivate(this.GetPersonID());
            rsS = oFilterList.ListShared();
            oProject = new CProject();
            // LoadInbox reports whether an inbox project is available, which decides whether the
            // inbox link is offered.
            fInboxAvailable = oProject.LoadInbox();
            Response.Write("\r\n\t<div class=\"caselist\">\r\n\t");
            // When there are no private filters, no shared filters and no inbox, only a single "my
            // cases" link is written in place of the full list.
            if (rs.EOF && rsS.EOF && !fInboxAvailable)
            {
                Response.Write("\r\n\t\t\t<ul>\r\n\t\t\t<li>");
                // InsertURL builds the link first, and Swap1 then fills the %1 placeholder in its
                // URL with the person ID; person 7 gives ixPersonAssignedTo=7.
                Response.Write(this.Swap1(this.InsertURL(this.FB_SHOW_ME_MY_BUGZ, "default.asp?pg=pgList&pre=preSaveFilterEZ&ixPersonAssignedTo=%1"), Conversion.CStr(this.GetPersonID())));
                Response.Write("</li>\r\n\t\t\t</ul>\r\n\t\t");
            }
            else
            {
                Response.Write("\r\n\t\t\t<h2>");
                Response.Write(this.FB_SHOW_ME);
                Response.Write("</h2>\r\n\t\t\t<ul class=\"highlight\">\r\n\t\t\t\t\t");
                // The inbox link comes first when it is available; the "my cases" link is always
                // written in this branch.
                if (fInboxAvailable)
                {
                    Response.Write("\r\n\t\t\t\t\t\t<li class=\"highlight\">");
                    Response.Write(this.InsertURL(this.FB_INBOX_MAIN_MENU, "default.asp?pg=pgList&pre=preSaveInboxFilter"));
                    Response.Write("</li>\r\n\t\t\t\t\t");
                }

                Response.Write("\r\n\t\t\t\t\t<li class=\"highlight\">");
                Response.Write(this.Swap1(this.InsertURL(this.FB_MY_BUGZ_MAIN_MENU, "default.asp?pg=pgList&pre=preSaveFilterEZ&ixPersonAssignedTo=%1"), Conversion.CStr(this.GetPersonID())));
                Response.Write("</li>\r\n\t\t\t</ul>\r\n\t\t");
                // Shared filters are listed before the person's own filters, and each section
                // heading is written only when its record set has rows.
                if (!rsS.EOF)
                {
                    Response.Write("\r\n\t\t\t<div><strong>");
                    Response.Write(this.FB_SHARED_FILTER_LIST);
                    Response.Write("</strong></div>\r\n\t\t\t<ul>\r\n\t\t\t\t\t");
                    while (!rsS.EOF)
                    {
                        Response.Write("\r\n\t\t\t\t\t\t<li>\r\n\t\t\t\t\t\t\t<a href=\"default.asp?pg=pgList&amp;pre=preLoadFilter&amp;ixFilter=");
                        Response.Write(rsS["ixFilter"].Value);
                        Response.Write("\">");
                        // Filter names are passed through UnicodeClean before they are written;
                        // the numeric ixFilter is written straight into the link.
                        Response.Write(this.UnicodeClean((string)rsS["sFilterName"].Value));
                        Response.Write("</a>\r\n\t\t\t\t\t\t</li>\r\n\t\t\t\t\t\t");
                        rsS.MoveNext();
                        Response.Write("\r\n\t\t\t\t\t");
                    }

                    Response.Write("\r\n\t\t\t</ul>\r\n\t\t");
                }

                if (!rs.EOF)
                {
                    Response.Write("\r\n\t\t\t<div><strong>");
                    Response.Write(this.FB_MY_FILTERS);
                    Response.Write("</strong></div>\r\n\t\t\t<ul>\r\n\t\t\t\t\t");
                    while (!rs.EOF)
                    {
                        Response.Write("\r\n\t\t\t\t\t\t<li>\r\n\t\t\t\t\t\t\t<a href=\"default.asp?pg=pgList&amp;pre=preLoadFilter&amp;ixFilter=");
                        Response.Write(rs["ixFilter"].Value);
                        Response.Write("\">");
                        Response.Write(this.UnicodeClean((string)rs["sFilterName"].Value));
                        Response.Write("</a>\r\n\t\t\t\t\t\t</li>\r\n\t\t\t\t\t\t");
                        rs.MoveNext();
                        Response.Write("\r\n\t\t\t\t\t");
                    }

                    Response.Write("\r\n\t\t\t</ul>\r\n\t\t");
                }

            }

            Response.Write("\r\n\t<ul class=\"highlight\">\r\n\t\t<li class=\"highlight\"><a href=\"default.asp?pg=pgManageFilters\">");
            Response.Write(this.FB_MANAGE_FILTERS);
            Response.Write("</a></li>\r\n\t</ul>\r\n\t</div>\r\n\t");
            // Both record sets are closed only after all output is written, because the loops
            // above read from them until EOF.
            this.CloseRS(ref rsS);
            this.CloseRS(ref rs);
        }
        /// <summary>
        /// Writes the older assistance section; InsertJSURL adds the onclick handler so each help
        /// link can open in a popup.
        /// </summary>
        internal void MainMenuLearnContactOldVersion()
        {
            Response.Write("\r\n\t<h2>");
            Response.Write(this.FB_ASSISTANCE);
            Response.Write("</h2>\r\n\t");
            Response.Write(this.InsertJSURL(this.FB_LEARN_DRATARA, "http://dratara.stackexchange.com/questions/tagged/documentation", "onclick=\"return popHelpWin(event, 'http://dratara.stackexchange.com/questions/tagged/documentation');\""));
            Response.Write("\r\n\t<br />\r\n\t");
            Response.Write(this.InsertJSURL(this.FB_USE_KB_SHORTCUTS, "http://dratara.stackexchange.com/questions/4310/", "onclick=\"return popHelpWin(event, 'http://dratara.stackexchange.com/questions/4310/');\""));
            Response.Write("\r\n\t<br />\r\n");
        }
        /// <summary>
        /// Writes the saved-filter list, taking it from g_oFragmentCache when possible and
        /// otherwise rendering it fresh.
        /// </summary>
        [Picture]
        internal void MainMenuListFiltersOldVersion()
        {
            string sName;
            string sParams;
            object vOut = null;
            string sPage;
            // sName is the fragment name used with both Retrieve and Store, so the two calls must
            // use the same value.
            sName = "MainMenuListFiltersOldVersion";sParams = "";
            if (this.g_oFragmentCache == null)
            {
                // Without a cache, PictureOf runs the raw method and keeps the HTML it produces in
                // vOut, which is written once at the end.
                vOut = Response.PictureOf(new Wasabi.Runtime.Functional.Sub(this.RawMainMenuListFiltersOldVersion));
            }
            else
            {
                // The cache key includes the language, so cached HTML is never shared between UI
                // languages; sParams is empty here, so the key varies by language (and, in the
                // cache itself, by person).
                sPage = MD5Hash(FB_LANGUAGE + ":" + sParams);
                // On a cache miss, Retrieve returns false; the fragment is then rendered and
                // stored with the dependency names "Filter, Project", the same names listed in the
                // raw method's CodeGenerator attribute.
                if (!this.g_oFragmentCache.Retrieve(sName, sPage, ref vOut, 2, false))
                {
                    vOut = Response.PictureOf(new Wasabi.Runtime.Functional.Sub(this.RawMainMenuListFiltersOldVersion));
                    this.g_oFragmentCache.Store(sName, sPage, vOut, "Filter, Project", 2, false);
                }

            }

            // The captured HTML is written here on every path, whether it came from the cache or
            // was just rendered.
            Response.Write(Conversion.CStr(vOut));
        }
        internal void mainMenu_was()
        {
        }
        /// <summary>
        /// Returns the IDs of the person's assigned cases as a comma-separated string, or null when
        /// they have none.
        /// </summary>
        internal string GetBugsAssignedTo(int ixPerson)
        {
            CBugList oBugList;
            RecordSet rs;
            string sList = null;
            if (!Information.IsNumeric(ixPerson))
            {
            }
            else
            {
                oBugList = new CBugList();
                rs = oBugList.ListByAssignedTo(ixPerson);
                while (!rs.EOF)
                {
                    // The list is built by adding each ixBug followed by a comma; for example,
                    // rows 5 and 9 first give "5,9,".
                    sList = sList + rs["ixBug"].Value + ",";
                    rs.MoveNext();
                }

                // This drops the trailing comma, so ixBugs 5 and 9 give "5,9". When no bugs are
                // assigned sList is still null and is left as it is.
                if (Wasabi.Runtime.Strings.Len(sList) > 0)
                {
                    sList = Wasabi.Runtime.Strings.Left(sList, Wasabi.Runtime.Strings.Len(sList) - 1);
                }
            }

            return sList;
        }
        /// <summary>
        /// Shows a confirmation for a deactivated person named by the ixPerson request value, then
        /// lists people whether or not that person could be loaded.
        /// </summary>
        internal void ConfirmDeactivated()
        {
            CPerson oPerson;
            string sReassignLink;
            CBugList oBugList;
            int cBugz;
            string s1;
            oPerson = new CPerson();
            if (oPerson.Load(this.IntRequest("ixPerson", null)))
            {
                sReassignLink = "";
                oBugList = new CBugList();
                // The count of cases still assigned to the person decides whether a reassign link
                // is added to the message.
                cBugz = oBugList.CountAssignedTo(oPerson.ixPerson);
                if (cBugz > 0)
                {
                    // The plural text is the default and is replaced with the singular text when
                    // exactly one case is assigned. Either text then receives the person's name
                    // and the count through Swap2.
                    s1 = FB_PERSON_HAS_BUGS_MULTIPLE;
                    if (cBugz == 1)
                    {
                        s1 = FB_PERSON_HAS_BUGS_SINGLE;
                    }

                    // The reassign link carries the person's ID, so following it reassigns that
                    // person's cases.
                    sReassignLink = "<br /><br />" + this.InsertURL(this.Swap2(s1, this.UnicodeClean(oPerson.sFullName), Conversion.CStr(cBugz)), ("default.asp?pre=preReassignDeactivated&command=assign&ixPerson=" + oPerson.ixPerson));
                }

                // The message names the person through Swap1 and appends the reassign link, which
                // is empty when no cases are assigned.
                this.BugTip(this.FB_DEACTIVATED_TITLE, this.Swap1(this.FB_DEACTIVATED, this.UnicodeClean(oPerson.sFullName)) + sReassignLink, false);
            }

            // The people list is written after the tip, so the message appears above the list.
            this.ListPeople();
        }
        /// <summary>
        /// Writes the summary text for the people filter. rgF holds, in this order, the active,
        /// inactive, both, normal, community and virtual flags that PeopleSearchUI passes in.
        /// </summary>
        [ExecuteAnywhere]
        [Picture]
        internal void PeopleSearchAsText(params bool[] rgF)
        {
            string sPersonStatus;
            string sPeopleType;
            string s;
            // The status defaults to "all users". This covers the "both" choice, rgF[2], which is
            // never read here.
            sPersonStatus = this.FB_USERS_ALL;
            if (rgF[0])
            {
                sPersonStatus = this.FB_USERS_ACTIVE;
            }

            // When both status flags are set, this later check wins and the text reads "inactive".
            // The radio buttons only ever set one of them.
            if (rgF[1])
            {
                sPersonStatus = this.FB_USERS_INACTIVE;
            }

            sPeopleType = "";
            s = "";
            // All three types together leave the type text empty, so the summary speaks of users
            // of every type.
            if (rgF[3] && rgF[4] && rgF[5])
            {
                sPeopleType = "";
            }
            else
            {
                // Pairs are checked before single types. For example, normal plus virtual gives
                // FB_USERS_NORMAL_VIRTUAL, while virtual alone gives FB_VIRTUAL_PLURAL.
                if (rgF[3] && rgF[5])
                {
                    sPeopleType = this.FB_USERS_NORMAL_VIRTUAL;
                }
                else
                {
                    if (rgF[3] && rgF[4])
                    {
                        sPeopleType = this.FB_USERS_NORMAL_COMMUNITY;
                    }
                    else
                    {
                        if (rgF[4] && rgF[5])
                        {
                            sPeopleType = this.FB_USERS_COMMUNITY_VIRTUAL;
                        }
                        else
                        {
                            if (rgF[3])
                            {
                                sPeopleType = this.FB_NORMAL_PLURAL;
                            }
                            else
                            {
                                if (rgF[4])
                                {
                                    sPeopleType = this.FB_COMMUNITY_PLURAL;
                                }
                                else
                                {
                                    if (rgF[5])
                                    {
                                        sPeopleType = this.FB_VIRTUAL_PLURAL;
                                    }

                                }

                            }

                        }

                    }

                }

            }

            // The type text is empty with rgF[3] unset only when no type is checked at all, and
            // then the summary reads "none".
            if (Wasabi.Runtime.Strings.Len(sPeopleType) == 0 && !rgF[3])
            {
                s = this.FB_NONE;
            }
            else {
                // Otherwise the status text is the template. For example, active with normal and
                // virtual gives Swap2(FB_USERS_ACTIVE, FB_USERS_NORMAL_VIRTUAL, FB_USERS).
                s = this.Swap2(sPersonStatus, sPeopleType, this.FB_USERS);
            }

            Response.Write("<span class=\"editInstructions\"><a href=\"javascript:void(0);\" class=\"dotted\">");
                        Response.Write(s);
                        Response.Write(@"</a>&nbsp;<a href=""javascript:void(0);"">");
                        // The summary and the tree-down icon are both links to void(0), so
                        // clicking them only runs page script and never navigates.
                        this.TreeDownIcon(null);
                        Response.Write("</a></span>");
        }
        /// <summary>
        /// Writes the people filter form; its field names are the same ones ListPeopleAlaCarte
        /// reads from the request.
        /// </summary>
        internal void PeopleSearchUI(bool fActive, bool fInactive, bool fBoth, bool fNormal, bool fCommunity, bool fVirtual, string sName)
        {
            string PeopleSearchAsText;
            // The form submits by GET to default.asp, and the hidden pg and fRefine fields make
            // the next request reapply these choices.
            Response.Write("<form class=\"noBorder\" name=\"formWithPeopleSearch\" action=\"default.asp\" method=\"GET\"/>");
            Response.Write("<input type=\"hidden\" name=\"pg\" value=\"pgPeople\"/>");
            Response.Write("<input type=\"hidden\" name=\"fRefine\" value=\"1\"/>");
            Response.Write("<table><tr>");
            Response.Write("<td class=\"bold\">");
            Response.Write(this.FB_FILTER);
            Response.Write(":&nbsp;</td>");
            Response.Write("<td>");

            // PictureOf runs PeopleSearchAsText with the six flags and captures its HTML as a
            // string; DynamicOptionBegin uses that string as the collapsed label of the option
            // block.
            PeopleSearchAsText = Response.PictureOf(new Wasabi.Runtime.Functional.Sub<bool[]>(this.PeopleSearchAsText), new bool[] { fActive, fInactive, fBoth, fNormal, fCommunity, fVirtual });
            this.DynamicOptionBegin("PeopleSearch", PeopleSearchAsText);
            // The radio values 1, 2 and 3 are the values ListPeopleAlaCarte compares fPeopleStatus
            // against.
            Response.Write("<label class=\"block\" for=\"fPeopleActive\"><input type=\"radio\" name=\"fPeopleStatus\" id=\"fPeopleActive\" value=\"");
            Response.Write(1);
            Response.Write("\" ");
            Response.Write(this.CheckedIfTrue(fActive));
            Response.Write("/>");
            Response.Write(this.FB_ACTIVE);
            Response.Write("</label>");
            Response.Write("<label class=\"block\" for=\"fPeopleInactive\"><input type=\"radio\" name=\"fPeopleStatus\" id=\"fPeopleInactive\" value=\"");
            Response.Write(2);
            Response.Write("\" ");
            Response.Write(this.CheckedIfTrue(fInactive));
            Response.Write("/>");
            Response.Write(this.FB_INACTIVE);
            Response.Write("</label>");
            Response.Write("<label class=\"block\" for=\"fPeopleBoth\"><input type=\"radio\" name=\"fPeopleStatus\" id=\"fPeopleBoth\" value=\"");
            Response.Write(3);
            Response.Write("\" ");
            Response.Write(this.CheckedIfTrue(fBoth));
            Response.Write("/>");
            Response.Write(this.FB_BOTH);
            Response.Write("</label>");
            // When DrataRa is not enabled, the type checkboxes are wrapped in a hidden span;
            // ListPeopleAlaCarte then ignores their values.
            if (!this.Apps().DrataRa.IsEnabled())
            {
                Response.Write("<span style=\"display:none;\">");
            }

            Response.Write("<br/>");
            Response.Write("<label class=\"block\" for=\"fPeopleNormal\"><input type=\"checkbox\" name=\"fPeopleNormal\" id=\"fPeopleNormal\" ");
            Response.Write(this.CheckedIfTrue(fNormal));
            Response.Write("/>");
            Response.Write(this.FB_NORMAL);
            Response.Write("</label>");
            Response.Write("<label class=\"block\" for=\"fPeopleCommunity\"><input type=\"checkbox\" name=\"fPeopleCommunity\" id=\"fPeopleCommunity\" ");
            Response.Write(this.CheckedIfTrue(fCommunity));
            Response.Write("/>");
            Response.Write(this.FB_COMMUNITY);
            Response.Write("</label>");
            Response.Write("<label class=\"block\" for=\"fPeopleVirtual\"><input type=\"checkbox\" name=\"fPeopleVirtual\" id=\"fPeopleVirtual\"");
            Response.Write(this.CheckedIfTrue(fVirtual));
            Response.Write("/>");
            Response.Write(this.FB_VIRTUAL);
            Response.Write("</label>");
            if (!this.Apps().DrataRa.IsEnabled())
            {
                Response.Write("</span>");
            }

            // DynamicOptionEnd must use the same "PeopleSearch" name that was passed to
            // DynamicOptionBegin.
            this.DynamicOptionEnd("PeopleSearch");
            Response.Write("</td>");
            Response.Write("</tr><tr>");
            Response.Write("<td class=\"bold\"><label for=\"peopleName\">");
            Response.Write(this.FB_NAME);
            Response.Write(":&nbsp;</label></td>");
            Response.Write("<td align=\"left\">");
            Response.Write("<input type=\"text\" name=\"sPeopleName\" id=\"sPeopleName\" class=\"dlgText\" value=\"");
            // The name the person typed is attribute-encoded before it is written back into the
            // value attribute.
            Response.Write(this.HtmlAttributeEncode(sName));
            Response.Write("\" autocomplete=\"off\"/>&nbsp;");
            Response.Write("<span class=\"editInstructions\">");
            Response.Write(this.FB_FILTER_FOR_NAME_OR_EMAIL);
            Response.Write("</span></td>");
            Response.Write("</tr><tr>");
            Response.Write("<td colSpan=\"2\"><input type=\"submit\" value=\"");
            Response.Write(this.FB_SEARCH);
            Response.Write("\" id=\"idSearchPeople\"/>");
            // The script hides the submit button and points oFocusStart at the name box.
            Response.Write("<script>elById(\"idSearchPeople\").style.display = \"none\"; var oFocusStart; if (document.formWithPeopleSearch) oFocusStart=document.formWithPeopleSearch.sPeopleName;</script></td>");
            Response.Write("</tr></table>");
            Response.Write("</form>");
        }
        /// <summary>
        /// For admins, runs the people query from the request or from defaults and writes the
        /// resulting HTML inside a CDATA section named sHTML; non-admins get no output.
        /// </summary>
        internal void ListPeopleAlaCarte()
        {
            string sPeopleName;
            bool fPeopleActive;
            bool fPeopleInactive;
            bool fPeopleBoth;
            bool fPeopleNormal;
            bool fPeopleCommunity;
            bool fPeopleVirtual;
            int cPeople;
            RecordSet rsPerson;
            if (!this.IsAdmin(null))
            {
            }
            else
            {
                // Without fRefine the defaults apply: active, normal and virtual people, any name.
                sPeopleName = "";
                fPeopleActive = true;
                fPeopleInactive = false;
                fPeopleBoth = false;
                fPeopleNormal = true;
                fPeopleCommunity = false;
                fPeopleVirtual = true;
                if (Wasabi.Runtime.Strings.Len(Request["fRefine"]) > 0)
                {
                    sPeopleName = Request["sPeopleName"];
                    // fPeopleStatus is read three times against 1, 2 and 3. A missing or other
                    // value leaves all three status flags false.
                    fPeopleActive = this.IntRequest("fPeopleStatus", null) == 1;
                    fPeopleInactive = this.IntRequest("fPeopleStatus", null) == 2;
                    fPeopleBoth = this.IntRequest("fPeopleStatus", null) == 3;
                    // A checkbox counts as checked when its field is present with any non-empty
                    // value.
                    fPeopleNormal = Wasabi.Runtime.Strings.Len(Request["fPeopleNormal"]) > 0;
                    fPeopleCommunity = Wasabi.Runtime.Strings.Len(Request["fPeopleCommunity"]) > 0;
                    fPeopleVirtual = Wasabi.Runtime.Strings.Len(Request["fPeopleVirtual"]) > 0;
                }

                // When DrataRa is not enabled the type checkboxes are hidden in the form, so every
                // person type is included whatever the request sent.
                if (!this.Apps().DrataRa.IsEnabled())
                {
                    fPeopleNormal = true;
                    fPeopleCommunity = true;
                    fPeopleVirtual = true;
                }

                // The query asks for cPeople + 1 rows, one more than the limit of 50 passed to
                // ListPeopleContent along with the rows.
                cPeople = 50;
                // The "both" choice is folded into the active and inactive arguments, so the query
                // itself only gets two status flags.
                rsPerson = CPersonList.ListQuery(fPeopleActive || fPeopleBoth, fPeopleInactive || fPeopleBoth, fPeopleNormal, fPeopleCommunity, fPeopleVirtual, sPeopleName, cPeople + 1, true).GetCommand().Execute();
                XMLCDataStart("sHTML");
                ListPeopleContent(rsPerson, cPeople);
                XMLCDataStop("sHTML");
                // The final choices, including the forced type flags, are saved with
                // SetPeopleCookie after the list is written.
                this.SetPeopleCookie(fPeopleActive, fPeopleInactive, fPeopleBoth, fPeopleNormal, fPeopleCommunity, fPeopleVirtual, sPeopleName);
            }

            return;
        }
    }
}
