//////////////////////////////////////
//
//  main.cs
//
//  File contains MainMenu, AboutMenu,
//  ShowUpdates, ShowUpdatesForApp
//
////////////////////////////////////////////////////

using Wasabi;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Web;
using ObdaLor.Licensing;
using System;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa
{
    partial class __Global : GlobalBase
    {
        ///////////////////////////////////////////////////
        /// \fn MainMenu
        /// \brief (pgDefaultMain: main menu)
        ///////////////////////////////////////////////////
        internal void MainMenu(bool? fOldVersion = null)
        {

            // Both locals are filled only on the paths that need them: oMe after the setup
            // redirects, and oLandingPage only for the wiki landing page.
            CPerson oMe = null;
            CWikiPage oLandingPage = null;

            // A missing argument is treated as false.
            if (!fOldVersion.HasValue)
            {
                fOldVersion = false;
            }

            // The old-style menu is kept only when it was requested and the caller can view at
            // least one project. Without that permission, the new layout is used.
            fOldVersion = fOldVersion.Value && GetSecurityToken().AssertAny(ACLSection.Project, ProjectPermission.View);

            // if there are no licenses, send to the license page
            if ((License.GetDrataRaLicenseCount(this.dbGlobal) == 0) && (License.GetKilnLicenseCount(this.dbGlobal) == 0))
            {
                // Redirect checks run in a fixed order: licenses, then initial configuration, then
                // the fixed admin account. Each one returns at once, so nothing else is written to
                // the response.
                Response.Redirect("default.asp?pg=pgEditLicense");
                return;
            }

            if (!g_config.fInitialConfigDone)
            {
                Response.Redirect("default.asp?pg=pgSiteConfigure&fInitial=1");
                return;
            }

            oMe = GetMe();

            // When the current person has exactly this id and email, they are sent to the admin
            // error preferences page instead of the menu.
            if ((oMe.ixPerson == 2) && (oMe.sEmail == "admin@example.com"))
            {
                Response.Redirect("default.asp?pg=pgPrefsAdminErrors");
                return;
            }

            // A normal user with project view permission gets the case list instead of the menu,
            // unless the old version was requested. pgList renders the page, and returning here
            // prevents the menu markup from being appended.
            if (IsNormalUser() && !fOldVersion.Value)
            {
                if (GetSecurityToken().AssertAny(ACLSection.Project, ProjectPermission.View))
                {
                    pgList();
                    return;
                }
            }

            // The wiki landing page is used only when one is configured (a non-negative index) and
            // IsAnyUser is false. If the page cannot be read, control falls through to the normal
            // menu.
            if ((g_config.ixWikiLandingPage >= 0) && !IsAnyUser())
            {
                oLandingPage = new CWikiPage();
                oLandingPage.Load(g_config.ixWikiLandingPage, false, false);
                if (oLandingPage.CanRead())
                {
                    ViewArticleWikiPage(oLandingPage);
                    oLandingPage.RecordView();
                    // Setting pg and g_ixWikiPage makes the rest of the request treat this as a
                    // wiki page showing the landing article.
                    pg = "pgWiki";
                    g_ixWikiPage = g_config.ixWikiLandingPage;
                    return;
                } // Fall through to menu otherwise
            }

            SideBarBegin(!fOldVersion.Value, fOldVersion);
            Response.Write(@"
	<table class=""mainArea"" id=""mainArea"" ");
            // The 100% width is written only when IsAnyUser is false, that is, in the layout that
            // also has the mini log-on column.
            Response.Write(sIif(IsAnyUser(), "", @"width=""100%"""));
            Response.Write(@"><tr><td id=""centerArea"" valign=""top"" width=""100%"">
	");

            if ((Strings.Len(errFileTooLong) > 0))
            {
                BugTip(FB_FILE_TOO_LONG_TITLE, errFileTooLong, true);
            }

            MainMenuWelcome();
            Response.Write(" <div><ul> ");

            // The old layout writes the normal, admin-only and learn/contact sections. The new
            // layout writes task, discussion and wiki sections instead.
            if (fOldVersion.Value)
            {
                MainMenuNormalOldVersion();
                // admin section
                if (IsAnyKindOfAdmin(true)) { MainMenuAdminOldVersion(); }
                // learn more and contact
                MainMenuLearnContactOldVersion();
            }
            else
            {
                MainMenuTasks();
                MainMenuDiscuss();
                MainMenuWiki();
            }
            Response.Write(" </ul></div> ");

            // Write out the minilogon or the menu
            if (!IsAnyUser())
            {
                // Opens the right-hand column for the log-on box, then starts a full-width second
                // row so the version text below spans both columns.
                Response.Write(@"
		</td>
		<td id=""rightSide"" valign=""top"">
			");
                MiniLogOn();
                Response.Write(@"
		</td>
		</tr>
		<tr><td colspan=""2"">
	");
            }
            else
            {
                // Extra narrow right column for old version.
                if (fOldVersion.Value)
                {
                    // For a signed-in user on the old layout, a 150-pixel-wide spacer image keeps
                    // the right column from collapsing above the list filters.
                    Response.Write(@"
		</td>
		<td id=""rightSide"" valign=""top"">
			<img src=""");
                    Response.Write(this.StaticContentUrl("images/spacer.gif"));
                    Response.Write(@""" width=""150"" height=""1"" title="""" border=""0"" alt="""" /><br/>
			");
                    MainMenuListFiltersOldVersion();
                    Response.Write(@"
		</td></tr>
		<tr><td colspan=""2"">
	");
                }
            }

            VersionAndCopyright();

            Response.Write(@"
	</td></tr></table>
	");
            SideBarEnd();
        }

        ///////////////////////////////////////////////////
        /// \fn AboutMenu
        /// \brief (pgDefaultAbout: about menu)
        ///////////////////////////////////////////////////
        internal void AboutMenu()
        {
            SideBarBegin(true);
            MainMenuWelcome();
            Response.Write(@"
	<br />
	<div style=""width:600px;"">
	");
            // The five InsertURL calls are nested, so the innermost link is applied to
            // FB_ABOUT_DRATARA first and each outer call works on the result of the one inside it.
            Response.Write(InsertURL(InsertURL(InsertURL(InsertURL(InsertURL(FB_ABOUT_DRATARA,
                "http://dratara.stackexchange.com/questions/4363/"),
                "http://dratara.stackexchange.com/questions/tagged/documentation"),
                "http://dratara.stackexchange.com"),
                "http://www.famfamfam.com/lab/icons/silk/"),
                "http://www.vendor.example"));
            Response.Write(@"
	</div>
	");
            VersionAndCopyright();
            SideBarEnd();
        }

        ///////////////////////////////////////////////////
        /// \fn ShowUpdates
        /// ShowUpdates
        /// (pgUpdates: Is there a new version of DrataRa? form)
        ///////////////////////////////////////////////////
        internal void ShowUpdates()
        {
            // Stays false unless at least one app reports a newer version; it decides whether the
            // "check" or "latest" message is shown.
            bool fNewVersionAvailable = false;

            SideBarBegin(true);
            Response.Write("<p class=\"headline\">");
            Response.Write(Swap1(FB_UPDATES, this.AppPlans().CurrentBrandName));
            Response.Write("</p>");

            // Check for dratara updates
            fNewVersionAvailable = false;
            // DrataRa and Kiln are checked on their own, so both sections can be shown together.
            if ((this.IsNewVersionAvailable(this.Apps().DrataRa)))
            {
                // The DrataRa and Kiln checks are independent, so when both have updates, both
                // sections appear one after the other.
                fNewVersionAvailable = true;
                ShowUpdatesForApp(this.Apps().DrataRa, getAppVar("sLatestVersion"));
            }
            if ((this.IsNewVersionAvailable(this.Apps().Kiln)))
            {
                fNewVersionAvailable = true;
                ShowUpdatesForApp(this.Apps().Kiln, getAppVar("sLatestVersionKiln"));
            }

            if (!fNewVersionAvailable)
            {
                // With no "yes" query value, the page only offers a link that reloads it with
                // yes=1. The "you have the latest version" text appears only on that second
                // request.
                if (Strings.Len(Request["yes"]) == 0)
                {
                    Response.Write(InsertURL(FB_VERSION_CLICK, "default.asp?pg=pgUpdates&yes=1"));
                }
                else
                {
                    Response.Write(FB_YOU_HAVE_LATEST_VERSION);
                }
            }

            VersionAndCopyright();
            SideBarEnd();
        }

        ///////////////////////////////////////////////////
        /// \fn ShowUpdatesForApp
        /// \brief (Is there a new version of app? form, displaying one updater section for one app)
        ///////////////////////////////////////////////////
        internal void ShowUpdatesForApp(CApp app, string sVersionAvailable)
        {
            // Writes two lines: an upgrade message linked to UpgradeUrl, then a comparison of the
            // available version with app.Version.
            Response.Write(InsertURL(Swap1(FB_NEW_VERSION_MESSAGE, app.BrandName), this.UpgradeUrl()) + "<br/>");
            Response.Write(Swap3(FB_VERSION_COMPARE, app.BrandName, sVersionAvailable, app.Version) + "<br/><br/>");

        }
    }
}
