/*
 * Holds the per-request page handlers and the request driver for the partial __Global class. Each
 * Rawpg method renders one full page, fragment or raw response, usually after a role or ACL check
 * that falls back to MainMenu when it fails. RawRunDrataRa runs the phases in a fixed order:
 * StartDrataRa, RunPre, ClearMe, BetweenPhases, RunPg (optionally wrapped in chrome) and
 * EndDrataRa, logging the start and end of each phase. The pre* methods forward to their Rawpre*
 * actions, and many of them are gated by IsAdmin or IsAnyKindOfAdmin. Public fields carry values
 * that several handlers read, such as g_ixResult, g_sResult, the password-reset pair and the
 * estimate changes.
 */
#pragma warning disable 1591
#pragma warning disable 0168
#region Usings
namespace ObdaLor.DrataRa {
    using static Wasabi.Runtime.Conversion;
    using System;
    using ObdaLor.Utilities;
    using ObdaLor.Licensing;
    using ObdaLor.Plugins;
    using Wasabi.Runtime;
#endregion
    internal partial class __Global : Wasabi.Runtime.GlobalBase {
        // Declare public variables.
        public string sixPersonPasswordReset;
        /// <summary>
        /// Read together with sixPersonPasswordReset by RawpgResetPassword_pgDemandPass; only when
        /// both are non-empty do they override the ixPerson and x request values.
        /// </summary>
        public string sPasswordResetCode;
        /// <summary>
        /// Result id handed to ShowUploadedWikiElementAlaCarte by the upload fragment handler.
        /// </summary>
        public int    g_ixResult;
        /// <summary>
        /// Passed as an extra argument to HandleTemplateRequest, but only when errConflict is
        /// non-empty.
        /// </summary>
        public string g_sResult;
        /// <summary>
        /// Hour deltas passed with errMain to AlaCarteEstimate by RawpgEstimate.
        /// </summary>
        public double hrsCurrentChange;
        public double hrsRemainingChange;
        /// <summary>
        /// Message sent as a fragment error by NoPermissionsPg; full-page requests show the logon
        /// menu instead.
        /// </summary>
        public string FB_NO_PG_PERMISSIONS;
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgWikiPageList() {
            // Admin rights are checked per wiki, using the ixWiki request value; anyone else gets
            // the main menu.
            if (IsWikiAdmin(IntRequest("ixWiki"))) {
                // Only a bOrphansOnly value of exactly 1 restricts the list; any other value lists
                // every page.
                CWikiEditor.ShowWikiPageList(IntRequest("ixWiki"), IntRequest("bOrphansOnly") == 1);
            }
            else {
                MainMenu();
            }
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgWikiAttachmentList() {
            if (IsWikiAdmin(IntRequest("ixWiki"))) {
                CWikiEditor.ShowWikiAttachmentList(IntRequest("ixWiki"));
            }
            else {
                MainMenu();
            }
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgDeleteWikiPage() {
            if (IsWikiAdmin(IntRequest("ixWiki"))) {
                // The permission check uses ixWiki, while the page to confirm is chosen by
                // ixWikiPage.
                CWikiEditor.ConfirmDeleteWikiPage(IntRequest("ixWikiPage"));
            }
            else {
                MainMenu();
            }
        }
        [CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
        [CodeGenerator("defaultrunner", "AnyKindOfAdmin")]
        internal void RawpgDeleteTemplate() {
            // Template handlers use an ACL check instead of a per-wiki one: the token must grant
            // Administer in the Wiki section for at least one item.
            if(GetSecurityToken().AssertAny(ACLSection.Wiki, ACLPermission.Administer)) {
                ConfirmDeleteTemplate(IntRequest("ixTemplate"));
            }
            else {
                MainMenu();
            }
        }
        [CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
        [CodeGenerator("defaultrunner", "AnyKindOfAdmin")]
        internal void RawpgEditTemplate() {
            if(GetSecurityToken().AssertAny(ACLSection.Wiki, ACLPermission.Administer)) {
                // A non-empty errConflict selects the overload that also receives g_sResult;
                // otherwise the template request is handled with the command alone.
                if (Strings.Len(errConflict) > 0) {
                    HandleTemplateRequest(sCommand, g_sResult);
                }
                else {
                    HandleTemplateRequest(sCommand);
                }
            }
            else {
                MainMenu();
            }
        }
        [CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
        [CodeGenerator("defaultrunner", "AnyKindOfAdmin")]
        internal void RawpgListTemplates() {
            if(GetSecurityToken().AssertAny(ACLSection.Wiki, ACLPermission.Administer)) {
                ShowTemplateList();
            }
            else {
                MainMenu();
            }
        }
        [CodeGenerator("defaultrunner", "AnyKindOfAdmin"), UseAlias]
        [CodeGenerator("defaultrunner", "AnyKindOfAdmin")]
        internal void RawpgCopyTemplate() {
            if(GetSecurityToken().AssertAny(ACLSection.Wiki, ACLPermission.Administer)) {
                CopyTemplate(IntRequest("ixTemplate"));
            }
            else {
                MainMenu();
            }
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgAlaCarteInboundLinks() {
            // Start and Stop run whether or not the ACL check passes, so a caller without rights
            // gets an empty fragment rather than the main menu.
            AlaCarteStart();
            if(GetSecurityToken().AssertAny(ACLSection.Wiki, ACLPermission.Administer)) {
                CWikiEditor.ShowInboundLinksAlaCarte(IntRequest("ixWikiPage"));
            }
            AlaCarteStop();
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgAlaCarteWikiUpload() {
            AlaCarteStart();
            // fPictureUpload tells the renderer whether the uploaded element at g_ixResult is a
            // picture.
            ShowUploadedWikiElementAlaCarte(g_ixResult, fPictureUpload);
            AlaCarteStop();
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgAlaCarteIsFavorite() {
            AlaCarteStart();
            // The sType value goes through unconverted, while ixItem is read as an integer.
            IsFavoriteAlaCarte(Request["sType"], IntRequest("ixItem"));
            AlaCarteStop();
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgMyCase() {
            CPerson cpPerson;
            CBug cbLast;
            // Sends the user to the case they are working on, if it exists.
            cpPerson = GetMe();
            cbLast = new CBug();
            // The id is converted to a string for Load and for the redirect query; for example an
            // ixBugWorkingOn of 42 gives a query string of just 42. If Load fails, the main menu
            // is shown.
            if(cbLast.Load(CStr(cpPerson.ixBugWorkingOn))) {
                Response.Redirect("default.asp?" + CStr(cpPerson.ixBugWorkingOn));
            }
            else {
                MainMenu();
            }
        }
        [CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Community,Normal")]
        internal void RawpgFavoritesPopup() {
            // Runs before AlaCarteStart and splits two comma lists; for example "Bug,Wiki" and
            // "12,3" become two arrays of two items each.
            FillDictRemoveLater(Strings.Split(Request["sTypesRemoveLater"], ","), Strings.Split(Request["sItemsRemoveLater"], ","));
            AlaCarteStart();
            FavoritesPopupAlaCarte(BoolRequest("fPgFavorites"), true);
            AlaCarteStop();
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgGraphVars() {
            // Uses the plain start and stop pair, with the flash variables written straight to the
            // response between them.
            AlaCartePlainStart();
            Response.Write(GraphFlashVars(IntRequest("nGraphType"), IntRequest("ixFixFor"), IntRequest("ixPriority")));
            AlaCartePlainStop();
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgSetMilestoneDialogAlaCarte() {
            string sBugList;
            SetMilestoneDialog smdLocal;
            CFixFor cfNew;
            CProject cpNew;
            CArea caNew;
            AlaCarteStart();
            sBugList = Request["sBugs"];
            // A bug list that is not a number list produces only the Start and Stop wrapper
            // output.
            if(IsNumberList(sBugList)) {
                smdLocal = TheSetMilestoneDialog(sBugList);
                // Errors are emitted before the dialog element.
                smdLocal.ErrorsAlaCarte();
                // The dialog's rendered output is captured and placed in a CDATA element.
                XMLCDataElement("SetMilestoneDialog", Response.PictureOf(smdLocal.SetMilestoneDialogAlaCarte));
                cfNew = GetCFixFor(smdLocal.ixFixForNew);
                // Every element below is written only when the new milestone exists and is
                // readable.
                if(cfNew != null && cfNew.IsReadable()) {
                    XMLCDataElement("sFixForNew", GridContentFixFor(true, smdLocal.ixFixForNew, cfNew.sFixFor, cfNew.dt));
                    cpNew = GetCProject(smdLocal.ixProject);
                    // The project element is left out when the project is missing or unreadable,
                    // but the remaining elements are still written.
                    if(cpNew != null && cpNew.CanRead()) {
                        XMLCDataElement("sProjectNew", GridContentProject(true, cpNew.sProject));
                    }
                    caNew = new CArea();
                    // The area element needs the area to load and the project that owns it to be
                    // readable.
                    if(caNew.Load(smdLocal.ixArea) && GetCProject(caNew.GetProjectFromArea(caNew.ixArea)).IsReadable()) {
                        XMLCDataElement("sAreaNew", GridContentArea(true, caNew.sArea));
                    }
                    // The affected bug ids and the ids given new projects are sent as comma-joined
                    // strings.
                    XMLCDataElement("srgBugsAffected", Strings.Join(smdLocal.rgIxBugsAffected, ","));
                    XMLCDataElement("srgBugsWithNewProjects", Strings.Join(smdLocal.rgIxBugsNewProject, ","));
                    // Holds a script assignment whose right-hand side is the current milestone
                    // list, so the client can refresh its copy.
                    XMLCDataElement("DBRefresh", "DB.FixFor = " + FixForsAsJSList());
                }
            }
            AlaCarteStop();
        }
        [CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Community,Normal")]
        internal void RawpgSettings() {
            ShowSettings();
        }
        [CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Community,Normal")]
        internal void RawpgAdmin() {
            ShowAdminSettings();
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgMiniReport() {
            ShowMiniReport(IntRequest("nType"));
        }
        [CodeGenerator("defaultrunner", "Community,Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Community,Normal")]
        internal void RawpgAlaCartePopupContent() {
            // The bug list comes from the shared sBugs field, and the flags come from the request.
            AlaCartePopupContent(sBugs, BoolRequest("fPgFavorites"), BoolRequest("fList"), Request["sSearchString"], BoolRequest("fPlatformChrome"));
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgCanWorkOn() {
            AlaCarteStart();
            // The bug id is read with IntPrefixRequest, and the result is sent as text in the
            // nCanWorkOn element.
            XMLElement("nCanWorkOn", CStr(CanWorkOn(GetPersonID(), IntPrefixRequest("ixBug"))));
            AlaCarteStop();
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgWorkOnThisLink() {
            ThisCaseLinkAlaCarte(IntRequest("ixBug"), BoolRequest("fSelected"));
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgEstimate() {
            AlaCarteEstimate(sBugs, errMain, hrsCurrentChange, hrsRemainingChange);
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgEstimateBreakdown() {
            // fAlaCarte chooses between the fragment rendering and the full-page breakdown for the
            // same bug list.
            if(fAlaCarte) {
                EstimateBreakdownAlaCarte(sBugs);
            }
            else {
                EstimateBreakdown(sBugs);
            }
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgWorkingOnMenu() {
            WorkingOnMenuPage(sBugs);
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgAlaCarteWorkingOnMenu() {
            ShowAlaCarteWorkingMenu(sBugs, BoolRequest("fSelected"));
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgExtras() {
            ExtrasContent();
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgBugTimesheet() {
            BugTimesheet(sBugs);
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgAlaCarteBugTimesheet() {
            AlaCarteBugTimesheet(sBugs);
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgAlaCarteElapsedTime() {
            AlaCarteElapsedTime(sBugs);
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgWorkingOnAlaCarte() {
            AlaCarteStart();
            WorkingOnXML(GetPersonID());
            AlaCarteStop();
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgForgotPassword() {
            // Users who are already signed in are redirected to the default page instead of seeing
            // the form.
            if(IsAnyUser()) {
                Response.Redirect("default.asp");
            }
            else {
                // Only an fEmailSent value of 1 shows the sent state; sSearchMultiple is passed as
                // given.
                ShowForgotPassword(IntRequest("fEmailSent") == 1, Request["sSearchMultiple"]);
            }
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgLDAPForgotPassword() {
            if(IsAnyUser()) {
                Response.Redirect("default.asp");
            }
            else {
                ShowLDAPForgotPassword();
            }
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgResetPassword_pgDemandPass() {
            // Both handled pages come here; the third argument is true only when pg is
            // "pgDemandPass".
            if(Strings.Len(sixPersonPasswordReset) > 0 && Strings.Len(sPasswordResetCode) > 0) {
                // The person id held as a string is converted with CLng.
                ShowResetPassword(CLng(sixPersonPasswordReset), sPasswordResetCode, pg == "pgDemandPass");
            }
            else {
                // Falls back to the request values when either field is empty.
                ShowResetPassword(IntRequest("ixPerson"), Request["x"], pg == "pgDemandPass");
            }
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgSpeedyEntry() {
            AlaCarteStart();
            // A non-empty errMain replaces the grid row with an error inside the same fragment
            // wrapper.
            if (Strings.Len(errMain) > 0) {
                AlaCarteError(errMain);
            } else {
                AlaCarteGridRow(sBugs, Request["sColTypes"], Request["sIxPlugins"]);
            }
            AlaCarteStop();
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgBugPluginUI() {
            PluginBugHTMLAlaCarte(sBugs);
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgTextToImage() {
            string sText;
            string sPath;
            byte[] bytResult = null;
            Wasabi.Runtime.Scripting.FileSystem fs;
            sText = Request["sText"];
            // The mapped icon path is used both as the image input and as the fallback response.
            sPath = Server.MapPath("./" + ObdaLor.DrataRa.UI.Icons.WidgetIconUrl(false));
            try {
                bytResult = ObdaLor.Utilities.DrawingUtil.TextToImageWithIcon(sText, sPath);
                Response.ContentType = "image/png";
                Response.BinaryWrite(bytResult);
                // Response.End stops the request by throwing ThreadAbortException, which the
                // filter below lets pass so it is not treated as a render failure.
                Response.End();
            }
            catch(System.Exception E) when (!(E is System.Threading.ThreadAbortException)) {
                    // Couldn't render for some reason.  This should be rare. (Response.End's
                    // abort is not such a failure.)
                    // Just show icon as fallback.
                fs = new Wasabi.Runtime.Scripting.FileSystem();
                Response.ContentType = "image/png";
                // The fallback sends the raw icon bytes, still labelled as PNG.
                Response.BinaryWrite(fs.ReadAllBytes(sPath));
                Response.End();
            }
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgProjectPercentTimes() {
            CProjectPercentTimeEditor ctptLocal;
            // In fragment mode the editor renders its list; otherwise the browser is redirected to
            // the editor's page URL.
            ctptLocal = PercentTimeEditor(IntRequest("ixPerson"));
            if(fAlaCarte) {
                ctptLocal.PgProjectPercentTimes();
            }
            else {
                Response.Redirect(ctptLocal.ProjectPercentTimePageUrl());
            }
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgEditProjectPercentTime() {
            // The edit and delete handlers build the editor for the requested person and call
            // their page method directly, with no fragment or redirect branch.
            PercentTimeEditor(IntRequest("ixPerson")).PgEditProjectPercentTime();
        }
        [CodeGenerator("defaultrunner", "Normal"), UseAlias]
        [CodeGenerator("defaultrunner", "Normal")]
        internal void RawpgDeleteProjectPercentTime() {
            PercentTimeEditor(IntRequest("ixPerson")).PgDeleteProjectPercentTime();
        }
        /// <summary>
        /// Renders nothing, so the response holds only what the surrounding phases write.
        /// </summary>
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgBlank() {
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgGetPersonID() {
            // Clearing the buffered output first makes the body just the id; -1 marks a caller who
            // is not signed in.
            Response.Clear();
            if(IsAnyUser()) {
                Response.Write(GetPersonID());
            }
            else {
                Response.Write("-1");
            }
            Response.End();
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgGetPersonIDNormalUser() {
            Response.Clear();
            // Same as RawpgGetPersonID, but the id is written only for a normal user; community
            // users also get -1.
            if(IsNormalUser()) {
                Response.Write(GetPersonID());
            }
            else {
                Response.Write("-1");
            }
            Response.End();
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgGetPluginID() {
            Response.Clear();
            // The plugin id is written as the whole response body.
            Response.Write(PluginIDRequest());
            Response.End();
        }
        [CodeGenerator("defaultrunner", "Public"), UseAlias]
        [CodeGenerator("defaultrunner", "Public")]
        internal void RawpgElse() {
            // The fallback handler shows the main menu.
            MainMenu();
        }
        // End Rawpg* handlers
        // Code to display the "no permissions" message
        internal void NoPermissionsPg() {
            // Fragment requests get an error message; full-page requests set pg to the logon page
            // before MainMenu, so the menu renders the logon screen.
            if(fAlaCarte) {
                AlaCarteError(FB_NO_PG_PERMISSIONS);
            }
            else {
                pg = "pgLogon";
                MainMenu();
            }
        }
        // END DrataRa
        internal void EndDrataRa() {
        }
        /// <summary>
        /// The generated Finish entry point drives one whole request.
        /// </summary>
        [CodeGenerator("defaultrunner", "Finish"), UseAlias]
        [CodeGenerator("defaultrunner", "Finish")]
        internal void RawRunDrataRa() {
            // The lambda reads pre and pg each time it runs, so every log line uses their current
            // values. The explicit a and b arguments are also given pre and pg, and 0 is logged
            // before a phase and 1 after it.
            Wasabi.Runtime.Functional.Sub<int, string, string, string> logPhase = (i, label, a, b)=>LogPhase(i, label, a, b, pre, pg);
            logPhase(0, "StartDrataRa", pre, pg);
            StartDrataRa();
            logPhase(1, "StartDrataRa", pre, pg);
            logPhase(0, "RunPre", pre, pg);
            RunPre();
            // ClearMe runs after the pre action and before the page phase, so whatever it clears
            // is rebuilt after that action.
            ClearMe();
            logPhase(1, "RunPre", pre, pg);
            logPhase(0, "BetweenPhases", pre, pg);
            BetweenPhases();
            logPhase(1, "BetweenPhases", pre, pg);
            logPhase(0, "RunPg", pre, pg);
            // When chrome should show, the page's output is captured and wrapped; otherwise RunPg
            // writes directly.
            if (this.Chrome().ShouldShow()) {
                this.Chrome().WrapWithChrome(Response.PictureOf(RunPg));
            } else {
                RunPg();
            }
            logPhase(1, "RunPg", pre, pg);
            // The final phase is not logged.
            EndDrataRa();
        }
        // Code to call preLogon
        internal void preLogon() {RawpreLogon();}
        // Code to call preLogOff
        internal void preLogOff() {RawpreLogOff();}
        // Code to call preSignup
        internal void preSignup() {RawpreSignup();}
        // Code to call pre ResetPassword
        internal void preResetPassword() {RawpreResetPassword();}
        // Code to call preForgotPassword
        internal void preForgotPassword() {RawpreForgotPassword();}
        internal void preUninstallKilnPlugin() {RawpreUninstallKilnPlugin();}
        // Code to call 'preInstallLicense
        internal void preInstallLicense() {RawpreInstallLicense();}
        // Code to call 'preConfigureInitial
        internal void preConfigureInitial() {RawpreConfigureInitial();}
        // Code to call preSubmitBug
        internal void preSubmitBug() {RawpreSubmitBug();}
        // Code to call WikiUpload
        internal void preWikiUpload() {RawpreWikiUpload();}
        // Code to call pre WikiNewPage
        internal void preWikiNewPage() {RawpreWikiNewPage();}
        // Code to call pre WikiIndex
        internal void preWikiIndex() {RawpreWikiIndex();}
        // Code to call ' Send email to admins
        internal void preSendAdminMail() {RawpreSendAdminMail();}
        // Code to call preDiscussSubmitReply
        internal void preDiscussSubmitReply() {RawpreDiscussSubmitReply();}
        // Code to call preDiscussEmailReply
        internal void preDiscussEmailReply() {RawpreDiscussEmailReply();}
        // Code to call pre Save Draft
        internal void preSaveDraft() {RawpreSaveDraft();}
        // Code to call pre DiscardDraft
        internal void preDiscardDraft() {RawpreDiscardDraft();}
        // Code to call preSaveWikiPage
        internal void preSaveWikiPage() {RawpreSaveWikiPage();}
        // Code to call 'preSaveTemplate
        internal void preSaveTemplate() {
            // A caller who is not an admin of any kind gets no action and no error; the page phase
            // still runs.
            if (IsAnyKindOfAdmin()) {
                RawpreSaveTemplate();
            }
        }
        // Code to call preSaveWiki
        internal void preSaveWiki() {
            if (IsAnyKindOfAdmin()) {
                RawpreSaveWiki();
            }
        }
        // Code to call preDeleteTemplate
        internal void preDeleteTemplate() {
            if (IsAnyKindOfAdmin()) {
                RawpreDeleteTemplate();
            }
        }
        // Code to call preDeleteWiki
        internal void preDeleteWiki() {
            if (IsAnyKindOfAdmin()) {
                RawpreDeleteWiki();
            }
        }
        // Code to call preUndeleteWiki
        internal void preUndeleteWiki() {
            if (IsAnyKindOfAdmin()) {
                RawpreUndeleteWiki();
            }
        }
        // Code to call preReassignDeactivated
        internal void preReassignDeactivated() {
            // This group and the message, license, logo, configure, hierarchy and group actions
            // require IsAdmin rather than IsAnyKindOfAdmin.
            if (IsAdmin()) {
                RawpreReassignDeactivated();
            }
        }
        // Code to call preDeleteMessage
        internal void preDeleteMessage() {
            if (IsAdmin()) {
                RawpreDeleteMessage();
            }
        }
        // Code to call preResetStuckMessages
        internal void preResetStuckMessages() {
            if (IsAdmin()) {
                RawpreResetStuckMessages();
            }
        }
        // Code to call preDeletePopMessage
        internal void preDeletePopMessage() {
            // Pop-message deletion and marking a message stuck need only IsAnyKindOfAdmin, unlike
            // the other message actions.
            if (IsAnyKindOfAdmin()) {
                RawpreDeletePopMessage();
            }
        }
        // Code to call preMessageStuck
        internal void preMessageStuck() {
            if (IsAnyKindOfAdmin()) {
                RawpreMessageStuck();
            }
        }
        // Code to call preDeleteLicenses
        internal void preDeleteLicenses() {
            if (IsAdmin()) {
                RawpreDeleteLicenses();
            }
        }
        // Code to call preDiscussDelete
        internal void preDiscussDelete() {
            if (IsAnyKindOfAdmin()) {
                RawpreDiscussDelete();
            }
        }
        // Code to call preDiscussReviewTopics
        internal void preDiscussReviewTopics() {
            if (IsAnyKindOfAdmin()) {
                RawpreDiscussReviewTopics();
            }
        }
        // Code to call preMoveDiscussReviewTopics
        internal void preMoveDiscussReviewTopics() {
            if (IsAnyKindOfAdmin()) {
                RawpreMoveDiscussReviewTopics();
            }
        }
        // Code to call pre DiscussCustomize
        internal void preDiscussCustomize() {
            if (IsAnyKindOfAdmin()) {
                RawpreDiscussCustomize();
            }
        }
        // Code to call preDeleteNotification
        internal void preDeleteNotification() {
            if (IsAnyKindOfAdmin()) {
                RawpreDeleteNotification();
            }
        }
        // Code to call preDeleteLogo
        internal void preDeleteLogo() {
            if (IsAdmin()) {
                RawpreDeleteLogo();
            }
        }
        // Code to call preConfigure
        internal void preConfigure() {
            if (IsAdmin()) {
                RawpreConfigure();
            }
        }
        // Code to call preFixHierarchy
        internal void preFixHierarchy() {
            if (IsAdmin()) {
                RawpreFixHierarchy();
            }
        }
        // Code to call preUndeleteProject()
        internal void preUndeleteProject() {
            if (IsAnyKindOfAdmin()) {
                RawpreUndeleteProject();
            }
        }
        // Code to call preDeleteFixFor()
        internal void preDeleteFixFor() {
            // The milestone and project create, edit, delete and undelete actions are gated by
            // IsAnyKindOfAdmin.
            if (IsAnyKindOfAdmin()) {
                RawpreDeleteFixFor();
            }
        }
        // Code to call preUndeleteFixFor()
        internal void preUndeleteFixFor() {
            if (IsAnyKindOfAdmin()) {
                RawpreUndeleteFixFor();
            }
        }
        // Code to call preEditProject()
        internal void preEditProject() {
            if (IsAnyKindOfAdmin()) {
                RawpreEditProject();
            }
        }
        // Code to call preNewProject()
        internal void preNewProject() {
            if (IsAnyKindOfAdmin()) {
                RawpreNewProject();
            }
        }
        // Code to call preDeleteProject
        internal void preDeleteProject() {
            if (IsAnyKindOfAdmin()) {
                RawpreDeleteProject();
            }
        }
        // Code to call preEditGroup
        internal void preEditGroup() {
            // Editing a group requires IsAdmin, while editing permissions below needs only
            // IsAnyKindOfAdmin.
            if (IsAdmin()) {
                RawpreEditGroup();
            }
        }
        // Code to call preEditPermissions
        internal void preEditPermissions() {
            if (IsAnyKindOfAdmin()) {
                RawpreEditPermissions();
            }
        }
    }
}
#pragma warning restore 1591
#pragma warning disable 0168
