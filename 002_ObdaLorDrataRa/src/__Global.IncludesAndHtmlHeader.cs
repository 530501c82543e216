/*
 * Handles the database-upgrade request, a lazily built plugin cache, redirects from legacy page
 * addresses, two once-only chains of registration calls, and the HTML head written for pages.
 * GenUpgradeDB reads an upgrade key and an action, then runs, reverses or commits the upgrade
 * through the shared g_dul logger. It replies with a short "+|note" or "-|note" body. PluginCache
 * builds the cache only when the stored database version equals DB_VERSION; HasPlugins, Versions,
 * PluginJSTags and PluginCSSTags read it to emit one plugin script or stylesheet tag. HtmlHeader
 * runs HtmlHeaderBegin, writes inline script globals, script and style tags and RSS links, then
 * runs HtmlHeaderEnd and opens the body; HtmlHeaderMinimal keeps only the begin, styles and end
 * steps.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Web;
    using System.Web.UI;
    using System.Xml.Schema;
    using ObdaLor.Core;
    using ObdaLor.Licensing;
    using Wasabi.Runtime;
    using Wasabi.Runtime.ADO;
    using Wasabi.Runtime.Functional;
    using static ObdaLor.Core.Arrays;
    using static ObdaLor.Core.Strings;
    
    /// <summary>
    /// Contains all global variables
    /// </summary>
    internal partial class __Global : GlobalBase {
        
        /// <summary>
        /// Appended to plugin static-file URLs, so a new value gives those URLs a new address.
        /// It is also included in the HTML that loads the external css and js files, for cache-busting.
        /// </summary>
        public const string JS_VERSION = "20101026095705";
        
        /// <summary>
        /// Compared with DBVersion(null) in PluginCache, in the IsLoggedIn script function and
        /// before the RSS links. When the two differ, no plugin cache is built and the page script
        /// reports the user as not logged in.
        /// </summary>
        public const int DB_VERSION = 770;
        
        /// <summary>
        /// Plugin cache owned by this __Global instance. It is null until PluginCache first loads
        /// it, and it is replaced when a reload is forced.
        /// </summary>
        private CPluginCache _PluginCache_s_PluginCache;

        /// <summary>
        /// Works with the field above like a function-level static of PluginCache: on the first
        /// call the cache is reset to null and this flag is set, so later calls keep whatever cache
        /// was stored.
        /// </summary>
        private bool _PluginCache_s_PluginCache_inited;

        /// <summary>
        /// True while CPluginModule.GetPluginCache is running. A PluginCache call that arrives
        /// during that time gets a fresh empty CPluginCache instead of starting a second load.
        /// </summary>
        private bool _PluginCache_s_fLoadingPluginCache;

        private bool _PluginCache_s_fLoadingPluginCache_inited;

        /// <summary>
        /// These FB_ fields supply display text for the methods below. FB_CALENDAR_TIP goes through
        /// Swap1 with the locale date. FB_CASE and FB_DISCUSSION_GROUP become RSS link titles, and
        /// FB_DRATARA titles the search link and the jump-list metadata. The two upgrade strings
        /// become the note in the upgrade reply.
        /// </summary>
        public string FB_CALENDAR_TIP;

        public string FB_CASE;

        public string FB_DISCUSSION_GROUP;

        public string FB_DRATARA;

        public string FB_DRATARA_HELP;

        public string FB_KILN;

        public string FB_LIST;

        public string FB_NEW_BUG;

        public string FB_PROVIDE_UPGRADE_KEY;

        public string FB_SEND_EMAIL;

        public string FB_UPGRADE_ACTION_NOT_SUPPORTED;

        /// <summary>
        /// If this flag, g_fInDBCopy or g_fBadGeneration is true, HtmlHeader treats the session or
        /// application as lost. It then writes zeroed time-zone globals and passes true to JSTags.
        /// </summary>
        public bool g_fTrialNotFound;

        public bool g_fInDBCopy;

        public bool g_fBadGeneration;

        /// <summary>
        /// Written into the page as the script variable g_fIE4. When true, HtmlHeader also writes
        /// the two click masks and the hidden keyboard-cursor image.
        /// </summary>
        public bool g_fIE4;

        /// <summary>
        /// GenUpgradeDB sets this to true before it reads any request value.
        /// </summary>
        public bool g_fAdmin;

        /// <summary>
        /// Update logger shared with GenUpgradeDB, which stores the request's upgrade key on it and
        /// calls it for rollback and commit. It must be non-null when that entry point runs,
        /// because the key is assigned before anything is checked.
        /// </summary>
        public CDBUpdateLogger g_dul;

        /// <summary>
        /// The reply is one character, a bar, then the note. "+" means the chosen action went
        /// through: an upgrade that left no error, a rollback or a commit. "-" covers an empty key,
        /// an unknown action, or an upgrade whose exception was caught, and in that last case the
        /// note is the error description. Example: a key with action=commit writes "+|", because
        /// sNote stays empty.
        /// </summary>
        [WebEntryPoint("setupUpgradeDB.asp")]
        internal void GenUpgradeDB() {
            // Collects exceptions from the upgrade instead of letting them escape, so a failed
            // upgrade still ends in a "-" reply rather than an unhandled error.
            Error err = new Error();
            bool fCommit = false;
            string sNote = null;
            string sResult = null;
            // ENTRY POINT
            this.StartPreHeader();
            // Give the upgrade *lots* of time
            this.SetScriptTimeout(1800);
            // Page stuff
            base.Response.CodePage = 65001;
            // The charset named here matches CodePage 65001 set just above, so the note text is
            // sent and labelled as UTF-8.
            base.Response.ContentType = "text/html;charset=" + "utf-8";
            this.g_fAdmin = true;
            // sNote starts as an empty string, so a successful action writes nothing after the
            // bar.
            fCommit = false;
            sNote = "";
            // Runs before any of the FB_ note strings are read further down.
            LoadSiteLanguage();
            // Makes only one pass, because every path through the body reaches the break below;
            // the loop just groups the request handling.
            for (; ; ) {
                // The key is copied to the logger before its length is checked, so even an empty
                // key overwrites g_dul.sUpgradeKey.
                g_dul.sUpgradeKey = base.Request["sUpgradeKey"];
                // An empty key skips every action and replies "-|" followed by
                // FB_PROVIDE_UPGRADE_KEY.
                if ((Wasabi.Runtime.Strings.Len(base.Request["sUpgradeKey"]) > 0)) {
                    string action = null;
                    action = base.Request["action"];
                    // Actions are matched as exact, case-sensitive strings. For example, "Upgrade"
                    // falls through to the unsupported-action note.
                    if ((action == "upgrade")) {
                        // fCommit is set to true before the upgrade runs and is cleared only if
                        // err records a failure afterwards.
                        fCommit = true;
                        err.Resume = true;;
                        try {
                            // Any exception thrown by the upgrade is loaded into err instead of
                            // being rethrown, and err is then tested below.
                            this.UpgradeDatabaseVersion(false);
                        }
                        catch (System.Exception failure1) {
                            System.Exception e = failure1;
                            err.LoadFromException(e);
                        }
                        try {
                            // A nonzero err.Number marks a failed upgrade: the reply becomes "-"
                            // and the note carries err.Description.
                            if ((err.Number != 0)) {
                                try {
                                    fCommit = false;
                                }
                                catch (System.Exception failure2) {
                                    System.Exception e = failure2;
                                    err.LoadFromException(e);
                                }
                                try {
                                    sNote = err.Description;
                                }
                                catch (System.Exception failure3) {
                                    System.Exception e = failure3;
                                    err.LoadFromException(e);
                                }
                            }
                        }
                        catch (System.Exception failure) {
                            System.Exception e = failure;
                            err.Resume = true;
                            if (err.Resume) {
                                err.LoadFromException(e);
                            }
                            else {
                                throw;
                            }
                        }
                        // Turns off resume and clears err, so no error state from this upgrade is
                        // left once the branch ends.
                        err.Resume = false;
                        err.Clear();
                    }
                    else {
                        if ((action == "rollback")) {
                            // Rollback calls the logger's ReverseAllActions and replies "+".
                            // Nothing here checks what that call did.
                            g_dul.ReverseAllActions();
                            fCommit = true;
                        }
                        else {
                            if ((action == "commit")) {
                                // Commit calls DeleteActionStack on the same logger and also
                                // replies "+".
                                g_dul.DeleteActionStack();
                                fCommit = true;
                            }
                            else {
                                // A valid key with any other action, or with no action, replies
                                // "-" with this note.
                                sNote = FB_UPGRADE_ACTION_NOT_SUPPORTED;
                            }
                        }
                    }
                }
                else {
                    sNote = FB_PROVIDE_UPGRADE_KEY;
                }
                break;
            }
            // fCommit alone chooses the reply mark: true gives "+" and false gives "-".
            if (fCommit) {
                sResult = "+";
            }
            else {
                sResult = "-";
            }
            // Clears any buffered output so the response body holds only the mark, the bar and the
            // note, for example "-|" followed by an error description.
            base.Response.Clear();
            base.Response.Write(sResult);
            base.Response.Write("|");
            base.Response.Write(sNote);
        }
        
        internal void setupUpgradeDB_was() {
        }
        
        /// <summary>
        /// Returns the stored cache and builds it when it is missing (if creation is allowed) or
        /// when a reload is forced. By default fForceReinit is false and fCreateIfDoesNotExist is
        /// true. So PluginCache(null, null) loads on first use, while PluginCache(null, false) with
        /// no cache yet returns null.
        /// </summary>
        internal CPluginCache PluginCache([Optional] bool? fForceReinit, [Optional] bool? fCreateIfDoesNotExist) {
            if (!fForceReinit.HasValue) {
                fForceReinit = false;;
            }
            if (!fCreateIfDoesNotExist.HasValue) {
                fCreateIfDoesNotExist = true;;
            }
            // First-call setup of the function-level statics: after this runs once, the stored
            // cache survives between calls.
            if (!_PluginCache_s_PluginCache_inited) {
                this._PluginCache_s_PluginCache = null;
                this._PluginCache_s_PluginCache_inited = true;
            }
            if (!_PluginCache_s_fLoadingPluginCache_inited) {
                this._PluginCache_s_fLoadingPluginCache = false;
                this._PluginCache_s_fLoadingPluginCache_inited = true;
            }
            // Example: with a cache already stored and no forcing, both sides are false and the
            // stored cache is returned unchanged. With fForceReinit true, the block runs even when
            // a cache exists.
            if (((this._PluginCache_s_PluginCache == null) 
                        && fCreateIfDoesNotExist.Value) || fForceReinit.Value) {
                // The empty cache returned here is not stored. A later call, once the versions
                // match and no load is running, tries the real load again.
                if (((this.DBVersion(null) != DB_VERSION) 
                            || this._PluginCache_s_fLoadingPluginCache)) {
                    return new CPluginCache();
                }
                // We don't want to do this heavy initialization more than once at a time.
                this._PluginCache_s_fLoadingPluginCache = true;
                // When a reload is forced, the old cache's ReleaseAppDomain runs before the
                // reference is replaced. An unforced first load has no old cache to release.
                if ((fForceReinit.Value && (this._PluginCache_s_PluginCache != null))) {
                    this._PluginCache_s_PluginCache.ReleaseAppDomain();
                }
                // fForceReinit now always holds a value, and it is passed on to the loader. The
                // loading flag is cleared only after the new cache is stored.
                this._PluginCache_s_PluginCache = CPluginModule.GetPluginCache(fForceReinit);
                this._PluginCache_s_fLoadingPluginCache = false;
            }
            return this._PluginCache_s_PluginCache;
        }
        
        internal void CPluginModule_was() {
        }
        
        #region Old Pages

        /// <summary>
        /// Legacy page addresses redirect into default.asp with the matching pg value. Three of
        /// them append the full incoming query string; summary.asp drops it.
        /// </summary>
        [WebEntryPoint("editbug.asp")]
        internal void OldEditBug() {
            base.Response.Redirect("default.asp?pg=pgEditBug&" + base.Request.QueryStringFull);
        }

        [WebEntryPoint("summary.asp")]
        internal void OldSummary() {
            base.Response.Redirect("default.asp?pg=pgList");
        }

        [WebEntryPoint("rss.asp")]
        internal void OldRss() {
            base.Response.Redirect("default.asp?pg=pgRss&" + base.Request.QueryStringFull);
        }

        [WebEntryPoint("importBugzilla.asp")]
        internal void OldImportBugzilla() {
            base.Response.Redirect("default.asp?pg=pgImportBugzilla&" + base.Request.QueryStringFull);
        }
        
        internal void backwardcompat_was() {
        }
	#endregion

        /// <summary>
        /// The HasRun flag is set before the chain runs, so a second call, or a call that reaches
        /// back here during the chain, returns at once. Each listed method therefore runs at most
        /// once through this path.
        /// </summary>
        internal void Includes_was() {
            if (this.Includes_wasHasRun) {
                return;
            }
            this.Includes_wasHasRun = true;
            // Also called from DrataRaClasses_inc. Its body is empty, so the repeated call has no
            // effect.
            this.version_was();
            // Has its own HasRun guard, so this call does the work only if nothing has run that
            // chain already.
            this.DrataRaClasses_inc();
            this.pageComposition_was();
            this.deleteFile_was();
            this.editBug2_was();
            this.editPerson_was();
            this.editProjects_was();
            this.editAreas_was();
            this.editFilter_was();
            this.editSettings_was();
            this.editSnippets_was();
            this.editLicense_was();
            this.editNotifications_was();
            this.editPriority_was();
            this.editDispatcho_was();
            this.editDiscussGroup_was();
            this.editReleaseNotes_was();
            this.editRepositories_was();
            this.editWorkingSchedule_was();
            this.editSQL_was();
            this.editHolidays_was();
            this.search_was();
            this.miniReports_was();
            this.list_was();
            this.massmail_was();
            this.mainMenu_was();
            this.people_was();
            this.siteconfigure_was();
            this.submitBug2_was();
            this.dlgBugEditing_was();
            this.snippetJS_was();
            this.calendar_was();
            this.screenshot_was();
            this.forceError_was();
            this.rss2_was();
            this.download2_was();
            this.importBugzilla2_was();
            this.trialSourceControl_was();
            this.alacarte_was();
            this.editableTable_was();
            this.editTemplate_was();
            this.editWiki_was();
            this.editWikiPage_was();
            this.projectHomepage_was();
            this.history_was();
            this.ebs_was();
            this.ebsXML_was();
            this.editTimesheet_was();
            this.estimatorPage_was();
            this.graph_was();
            this.editDocList_was();
            this.editWorkingOn_was();
            this.editExtras_was();
            this.editFavorites_was();
            this.pluginPages_was();
            this.flash_was();
            this.jsDBUtil_was();
            this.serverInfo_was();
            this.scheduleMaint_was();
            this.wikiimport_was();
            this.actionToken_was();
            this.fileType_was();
            this.icons_was();
            this.dlg_was();
            this.discuss_was();
            this.logOn_was();
            this.jsLang_was();
            // PackagedJS_was is also called inside DrataRaClasses_inc, so it can run twice per
            // instance.
            this.PackagedJS_was();
            this.restApi_was();
            this.XML_was();
            this.chrome_was();
            this.HelpTips_was();
            this.AdminDashboard_was();
            this.Apps_was();
            this.CDrataRaPlatformApp_was();
            this.CDrataRaApp_was();
            this.CKilnApp_was();
            this.AppSubscriptions_was();
            this.AppPlanEditor_was();
            this.AppTabs_was();
            this.AppPlans_was();
            this.AppSections_was();
            this.Exceptions_was();
            this.CAccordionBox_was();
            this.dbUpgrade_was();
            this.dbCopy_was();
            this.crc_was();
            this.arrays_was();
            this.strings_was();
            this.webCleanupHandler_was();
            this.util_was();
            this.showVSSdiff_was();
            this.lang_was();
            this.langfunc_was();
            this.res_en_US_lang_was();
            this.res_de_DE_lang_was();
            this.res_pt_BR_lang_was();
            this.res_fr_FR_lang_was();
            this.res_es_ES_lang_was();
            this.res_pig_lang_was();
            this.res_altpig_lang_was();
            this.langdecl_was();
            this.CLocalizer_was();
            this.editTags_was();
            this.singleHeartbeat_was();
            this.testDate_was();
            this.testDictionary_was();
            this.testDiffPatch_was();
            this.testUtil_was();
            this.testMailUtil_was();
            this.testDBUpgrade_was();
            this.testErrorHandling_was();
            this.testLambda_was();
            this.testHttpClient_was();
            this.testTypeName_was();
            this.testDateMapping_was();
            this.testPermissioning_was();
            this.testTimeValue_was();
            this.testHTMLScrubber_was();
            this.testCSSScrubber_was();
            this.testFragmentCache_was();
            this.testSort_was();
            this.testQueryParser_was();
            this.testMD5Hash_was();
            this.testChrW_was();
            this.testTimeZone_was();
            this.testIPV6_was();
            this.testTokenizer_was();
            this.testVBTrans_was();
            this.testLock_was();
            this.testFogUtil_was();
            this.testWikiLinker_was();
            this.testEntryPoints_was();
            this.testSqlValidator_was();
            this.testCQuery_was();
            this.testNestedSetResult_was();
            this.testHeartbeatPermissions_was();
            this.testWorkflow_was();
            this.testLDAP_was();
            this.testCGraph_was();
            this.preheader_was();
            this.AssemblyInfo_was();
        }
        
        internal void version_was() {
        }
        
        /// <summary>
        /// Uses the same guard pattern as Includes_was: the flag is set before the chain, so
        /// re-entry returns immediately.
        /// </summary>
        internal void DrataRaClasses_inc() {
            if (this.DrataRaClasses_incHasRun) {
                return;
            }
            this.DrataRaClasses_incHasRun = true;
            this.CPluginJoin_was();
            this.ActiveRecord_was();
            this.Proxy_was();
            this.interfaces_was();
            this.version_was();
            this.CFragmentCache_was();
            this.CPerson_was();
            this.CPermissionManager_was();
            this.CPermissionToken_was();
            this.LDAP_was();
            this.ThistleUtil_was();
            this.CMarshalByRefObject_was();
            this.Taggable_was();
            this.PackagedJS_was();
            this.CAttachment_was();
            this.CAttachmentList_was();
            this.CProjectList_was();
            this.CProject_was();
            this.CPermissionGroup_was();
            this.CCategory_was();
            this.CAreaList_was();
            this.CArea_was();
            this.CPriority_was();
            this.CCVS_was();
            this.CFixForList_was();
            this.CFixFor_was();
            this.CFilter_was();
            this.CSearchPlugin_was();
            this.CFullTextIndexer_was();
            this.CIndexFile_was();
            this.CBugList_was();
            this.CBugEventList_was();
            this.CBugEvent_was();
            this.CBugScoutInfo_was();
            this.CStatusList_was();
            this.CStatus_was();
            this.CPriorityList_was();
            this.CFileUpload_was();
            this.CBug_was();
            this.CMailbox_was();
            this.CNotification_was();
            this.CNotificationList_was();
            this.CMailboxList_was();
            this.CDuplicates_was();
            this.CSiteConfiguration_was();
            this.MailUtil_was();
            this.CDiscussGroup_was();
            this.CDiscussTopic_was();
            this.CDiscussEmail_was();
            this.CDiscussLayout_was();
            this.CSnippet_was();
            this.CSnippetList_was();
            this.CHoliday_was();
            this.CWorkingSchedule_was();
            this.CHolidayList_was();
            this.CTimeInterval_was();
            this.CTimeIntervalList_was();
            this.CRepository_was();
            this.CToken_was();
            this.CBayesianLearner_was();
            this.CBayesianSorter_was();
            this.CPurger_was();
            this.CTokenAssociation_was();
            this.CTrainingRequest_was();
            this.CMailQueue_was();
            this.CHeartbeatTask_was();
            this.CDailyTask_was();
            this.CDispatcho_was();
            this.CSorterSetting_was();
            this.CSetting_was();
            this.CPrediction_was();
            this.prediction_was();
            this.statistics_was();
            this.CSchema_was();
            this.CTable_was();
            this.CColumn_was();
            this.CIndex_was();
            this.CDispatcher_was();
            this.CSQLRunner_was();
            this.CTokenizer_was();
            this.CTokenBag_was();
            this.CCmd_was();
            this.CPersonList_was();
            this.CFilterList_was();
            this.CBugRelation_was();
            this.CBugRelationList_was();
            this.CCustomerRelationList_was();
            this.CFilterOption_was();
            this.CStatistics_was();
            this.CDBUpdateLogger_was();
            this.CContactInfo_was();
            this.CContactCache_was();
            this.CDBCopier_was();
            this.CGridColumn_was();
            this.CGridColumnList_was();
            this.CRequestWrapper_was();
            this.CLanguage_was();
            this.CRevision_was();
            this.CDiffDisplay_was();
            this.CWiki_was();
            this.CWikiPage_was();
            this.CWikiURLParser_was();
            this.CWikiLink_was();
            this.CWikiExternalLink_was();
            this.CWikiTemplatePlaceholder_was();
            this.CWikiViewIndex_was();
            this.CWikiView_was();
            this.CTemplate_was();
            this.CDefaultTemplate_was();
            this.stylesWiki_was();
            this.CDiffEngine_was();
            this.IDiffable_was();
            this.CCSSScrubber_was();
            this.CWikiLinker_was();
            this.CHttpClient_was();
            this.CShipDate_was();
            this.CRegressionLine_was();
            this.CDocList_was();
            this.CQueryParser_was();
            this.CQueryTranslator_was();
            this.CProjectView_was();
            this.CSqlSearcher_was();
            this.CDraft_was();
            this.CEstimator_was();
            this.CEstimatedTask_was();
            this.CHistoricalEstimate_was();
            this.CLock_was();
            this.CPluginAPI_was();
            this.CPlugin_was();
            this.CPluginKeyValueTable_was();
            this.CPluginPostFile_was();
            this.CPluginRequest_was();
            this.CPluginResponse_was();
            this.CPageNotificationList_was();
            this.CTimeZoneApi_was();
            this.CQuery_was();
            this.CWhereQuery_was();
            this.CSelectQuery_was();
            this.CDeleteQuery_was();
            this.CInsertQuery_was();
            this.CInsertSelectQuery_was();
            this.CUpdateQuery_was();
            this.CEditableTable_was();
            this.CDialog_was();
            this.CDialogItem_was();
            this.CDialogTemplate_was();
            this.CSqlValidator_was();
            this.PluginEditor_was();
            this.Forms_was();
            this.Html_was();
            this.Css_was();
            this.CBugEnumerator_was();
            this.DateTimes_was();
            this.CPluginArrange_was();
            this.BugDisplay_was();
            this.PageDisplay_was();
            this.Url_was();
            this.CTag_was();
            this.CTagAssociation_was();
            this.CTagEvent_was();
            this.JavaScript_was();
            this.CGrid_was();
            this.CMiniGrid_was();
            this.CListView_was();
            this.Conversion_was();
            this.CWikiPageInfoBlock_was();
            this.ClonePerson_was();
            this.CWorkflow_was();
            this.CWorkflowRule_was();
            this.CBugOutline_was();
            this.CBugOutlineQuery_was();
            this.BugOutlineUpdate_was();
            this.CFixForDependency_was();
            this.CSet_was();
            this.CTuple_was();
            this.CProjectPercentTime_was();
            this.CMiniTable_was();
            this.CProjectPercentTimeEditor_was();
            this.CMilestoneEditor_was();
            this.CSimulation_was();
            this.CShipDateGraph_was();
            this.CPastShipDateGraph_was();
            this.CUserShipDateGraph_was();
            this.CUserTimelineGraph_was();
            this.CBurnDownGraph_was();
            this.CEstimateImprovementGraph_was();
            this.CBugViewPinnedField_was();
            this.DrataRaEventLog_was();
            this.CPasswordResetCode_was();
            this.KilnUtil_was();
            this.Serialization_was();
            this.CDbSession_was();
            this.CDbSessionData_was();
            this.CLogger_was();
            this.CGraph_was();
            this.CDBExport_was();
            this.GroupEditor_was();
            this.PermissionEditor_was();
            this.DebugQueryInformation_was();
            this.CEmailLog_was();
            this.CFlash_was();
        }
        
        /// <summary>
        /// Order matters: HtmlHeaderBegin opens html and head, everything up to HtmlHeaderEnd goes
        /// inside head, and only then is the body tag written. The pg, pre, sCommand, sBugs,
        /// ixDiscussGroup, g_ixWikiPage and sTicket values come from fields of this instance.
        /// </summary>
        [Picture]
        internal void HtmlHeader(string sTitle, bool fGoogleStopsHere, string sExtraCSS) {
            bool fSessionOrAppLost = false;
            CFilter oFilter = null;
            CFilter oSavedFilter = null;
            this.HtmlHeaderBegin(sTitle, fGoogleStopsHere);
            // Applies only when viewing an existing case (pg is pgEditBug, pre is empty and the
            // command is not new) in a browser that IsIE reports. The script also skips Opera and
            // WebKit, and when a hash is present it assigns the location hash to itself.
            if ((((pg == "pgEditBug") 
                        && ((Wasabi.Runtime.Strings.Len(pre) == 0) 
                            && (this.QueryPageNew(sCommand) == false)))
                        && this.IsIE())) {
                base.Response.Write("\r\n\t\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n" +
                        "\t\t\t<!--\r\n" +
                        "\t\t\t\tif (document.selection && !window.opera && !window.webkit && window.location.hash && window.location.hash.length > 0)\r\n" +
                        "\t\t\t\t{\r\n" +
                        "\t\t\t\t\twindow.location.hash = window.location.hash;\r\n" +
                        "\t\t\t\t}\r\n" +
                        "\t\t\t//-->\r\n" +
                        "\t\t\t</script>\r\n" +
                        "\t\t");
            }
            // Any of these three flags means session or application data is unavailable, so the
            // server-side time-zone helpers are not called.
            fSessionOrAppLost = this.g_fTrialNotFound || this.g_fInDBCopy || this.g_fBadGeneration;
            base.Response.Write("\r\n\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n" +
                    "\t\t<!--\r\n" +
                    "\t\t\t");
            // Writes fixed placeholder values (zero offsets and null start arrays), so later
            // scripts still find the four variables defined.
            if (fSessionOrAppLost) {
                base.Response.Write("\r\n" +
                        "\t\t\t\tvar g_ctznOffsetOnServerStandardTime = 0;\r\n" +
                        "\t\t\t\tvar g_ctznOffsetOnServerDaylightTime = 0;\r\n" +
                        "\t\t\t\tvar g_ctzrgDaylightStart = null;\r\n" +
                        "\t\t\t\tvar g_ctzrgStandardStart = null;\r\n" +
                        "\t\t\t");
            }
            else {
                base.Response.Write("\r\n" +
                        "\t\t\t\tvar g_ctznOffsetOnServerStandardTime = ");
                // Offsets are written as raw values. The two start dates are turned into arrays by
                // DateAsArray and then serialized as script literals.
                base.Response.Write(GetCTZOffsetForStandardTime());
                base.Response.Write(";\r\n" +
                        "\t\t\t\tvar g_ctznOffsetOnServerDaylightTime = ");
                base.Response.Write(GetCTZOffsetForDaylightTime());
                base.Response.Write(";\r\n" +
                        "\t\t\t\tvar g_ctzrgDaylightStart = ");
                base.Response.Write(EscapeForSerialization(DateAsArray(GetCTZDaylightStart())));
                base.Response.Write(";\r\n" +
                        "\t\t\t\tvar g_ctzrgStandardStart = ");
                base.Response.Write(EscapeForSerialization(DateAsArray(GetCTZStandardStart())));
                base.Response.Write(";\r\n" +
                        "\t\t\t");
            }
            base.Response.Write("\r\n" +
                    "\t\t//-->\r\n" +
                    "\t\t</script>\r\n" +
                    "\r\n" +
                    "\t\t");
            // JSTags receives the lost flag as well, so the script tags it writes can also depend
            // on the session state.
            this.JSTags(fSessionOrAppLost);
            // The script sets the fJS cookie to expire 14 days from now. setUTCDate rolls past the
            // end of the month, so the 25th of a 30-day month gives the 9th of the next month.
            base.Response.Write("\r\n" +
                    "\r\n" +
                    "\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n" +
                    "\t\t<!--\r\n" +
                    "\t\t\tvar dtExpires = new Date();\r\n" +
                    "\t\t\tdtExpires.setUTCDate(dtExpires.getUTCDate() + 14);\r\n" +
                    "\t\t\tsetCookie(\"fJS\", \"1\", dtExpires);\r\n" +
                    "\r\n" +
                    "\t\t\tfunction GetLocaleDate() { return \'");
            // The locale date, time and decimal delimiter are each written into a single-quoted
            // string returned by a small script function.
            base.Response.Write(this.GetLocaleDate());
            base.Response.Write("\'; }\r\n" +
                    "\t\t\tfunction GetLocaleTime() { return \'");
            base.Response.Write(this.GetLocaleTime());
            base.Response.Write("\'; }\r\n" +
                    "\t\t\tfunction GetLocaleDecimalDelimiter() { return \'");
            base.Response.Write(this.GetLocaleDecimalDelimiter());
            base.Response.Write("\'; }\r\n" +
                    "\t\t\tfunction GetCalendarTip(){ return \"");
            // Swap1 combines the calendar tip with the locale date pattern, and the result is
            // returned as a double-quoted string.
            base.Response.Write(Swap1(FB_CALENDAR_TIP, this.GetLocaleDate()));
            base.Response.Write("\"; }\r\n" +
                    "\t\t\tfunction IsLoggedIn() { return ");
            // True only when a user is signed in and the database version matches DB_VERSION.
            // g_fCanAddToDictionary below takes its value from this function.
            base.Response.Write(SerializeBool((this.IsAnyUser() 
                                && (this.DBVersion(null) == DB_VERSION))));
            base.Response.Write("; }\r\n" +
                    "\t\t\tfunction DefaultAsp() { return \"");
            base.Response.Write("default.asp");
            base.Response.Write("\"; }\r\n" +
                    "\r\n" +
                    "\t\t\t// Globals\r\n" +
                    "\t\t\tvar theMgr = new PopupMgr();\r\n" +
                    "\t\t\tvar cal = new Calendar();\r\n" +
                    "\t\t\tvar clo = new Clock();\r\n" +
                    "\t\t\tvar g_fIE4 = ");
            // EscapeForSerialization turns the server value into a script literal; the same
            // pattern is used for sTicket, the filter name, the chrome flag and the case prefix.
            base.Response.Write(EscapeForSerialization(g_fIE4));
            base.Response.Write(";\r\n" +
                    "\t\t\tvar sDefaultURI = \'");
            base.Response.Write(this.sDefaultURI());
            base.Response.Write("\';\r\n" +
                    "\t\t\tvar sTicket = ");
            base.Response.Write(EscapeForSerialization(sTicket));
            base.Response.Write(";\r\n" +
                    "\t\t\tvar g_sFilterName = ");
            base.Response.Write(EscapeForSerialization(this.CurrentFilterName()));
            base.Response.Write(";\r\n" +
                    "\t\t\tvar fAlaCarte = true;\r\n" +
                    "\t\t\tvar fPlatformChrome = ");
            // Uses the same check as HtmlHeaderEnd, so the script flag and the chosen favicon
            // agree for a given pg.
            base.Response.Write(EscapeForSerialization(this.Apps().Platform.IsPgPlatformChrome(pg)));
            base.Response.Write(";\r\n" +
                    "\r\n" +
                    "\t\t\t");
            base.Response.Write("\r\n" +
                    "\r\n" +
                    "\t\t\tvar g_fCanAddToDictionary  = IsLoggedIn();\r\n" +
                    "\r\n" +
                    "\t\t\t");
            // When drop lists are enabled, the script hides every select element except those with
            // class nodroplist. The case prefix is copied only if window.g_config exists in the
            // page.
            base.Response.Write("\r\n" +
                    "\t\t\tif (g_fDropListsEnabled) document.write(\"<style type=\'text/css\'> select { visibility: hidden; } select.nodroplist { visibility: visible; } <" +
                    "/style>\");\r\n" +
                    "\r\n" +
                    "\t\t\tif (window.g_config) g_config.sCasePrefix = ");
            base.Response.Write(EscapeForSerialization(g_config.sCasePrefix));
            base.Response.Write(";\r\n" +
                    "\t\t//-->\r\n" +
                    "\t\t</script>");
            // Plugin scripts are loaded after the built-in globals above, and the styles follow
            // them.
            this.PluginJSTags();
            this.LoadStyles(sExtraCSS, null);
            // The OpenSearch description link is added only for a signed-in user.
            if (this.IsAnyUser()) {
                base.Response.Write("<link title=\"");
                base.Response.Write(FB_DRATARA);
                base.Response.Write("\" rel=\"search\" type=\"application/opensearchdescription+xml\" href=\"default.asp?pg=pgD" +
                        "ownload&amp;pgType=pgXmlSearchProvider\" />");
            }
            // Discussion pages get their group's feed without any user or version check. Every
            // other feed requires a database object, a normal user and a matching version.
            if (((pg == "pgDiscussTopics") 
                        || (pg == "pgDiscussThread"))) {
                base.Response.Write("<link type=\"application/rss+xml\" rel=\"alternate\" title=\"");
                base.Response.Write(FB_DISCUSSION_GROUP);
                base.Response.Write("\" href=\"");
                base.Response.Write(("default.asp?pg=pgRss&amp;ixDiscussGroup=" 
                            + ixDiscussGroup));
                base.Response.Write("\" />");
                base.Response.Write(" ");
            }
            else {
                if (((this.dbGlobal != null) 
                            && (this.IsNormalUser(null) && (this.DBVersion(null) == DB_VERSION)))) {
                    // On a case view, sBugs is attribute-encoded in both the feed title and its
                    // href.
                    if (((pg == "pgEditBug") && (sCommand == "view"))) {
                        base.Response.Write("<link type=\"application/rss+xml\" rel=\"alternate\" title=\"");
                        base.Response.Write((FB_CASE + (" " + this.HtmlAttributeEncode(sBugs))));
                        base.Response.Write("\" href=\"");
                        base.Response.Write(("default.asp?pg=pgRss&amp;ixBug=" + this.HtmlAttributeEncode(sBugs)));
                        base.Response.Write("\" />");
                        base.Response.Write(" ");
                    }
                    else {
                        if ((pg == "pgList")) {
                            oFilter = this.GetMyFilter();
                            oSavedFilter = this.GetMySavedFilter();
                            // The link points at the saved ixFilter, so it is written only when a
                            // saved filter exists (ixFilter above zero) and the current filter
                            // equals it.
                            if ((oSavedFilter.ixFilter > 0)) {
                                if (oFilter.IsEqual(oSavedFilter)) {
                                    base.Response.Write("<link type=\"application/rss+xml\" id=\"idRssFeed\" rel=\"alternate\" ");
                                    base.Response.Write("title=\"");
                                    base.Response.Write(this.UnicodeClean(oFilter.sFilterName));
                                    base.Response.Write("\" ");
                                    base.Response.Write("href=\"");
                                    base.Response.Write(("default.asp?pg=pgRss&amp;ixFilter=" 
                                                + oSavedFilter.ixFilter));
                                    base.Response.Write("\" />");
                                    base.Response.Write(" ");
                                }
                            }
                        }
                        else {
                            // A wiki page feed is added only when a page number above zero is set.
                            if (((pg == "pgWiki") 
                                        && (g_ixWikiPage > 0))) {
                                base.Response.Write("<link type=\"application/rss+xml\" rel=\"alternate\" href=\"");
                                base.Response.Write(this.UnicodeClean(CWikiPage.RssUrl(g_ixWikiPage)));
                                base.Response.Write("\">");
                            }
                        }
                    }
                }
            }
            // Closes the head; the body tag that follows wires bodyUnload to page unload.
            this.HtmlHeaderEnd();
            base.Response.Write("<!-- see http://userstyles.example/weblog/PerSiteUserStyles -->\r\n" +
                    "\t<body onunload=\"bodyUnload();\" id=\"www-obdalor-com-dratara\">");
            // With g_fIE4 set, two click masks are written: one hides popups and cleans up key
            // handling, the other hides the snippet helper. A hidden keyboard-cursor image is
            // written too.
            if (g_fIE4) {
                this.ClickMask("menuDisappearingMask", "javascript:return (theMgr.hideAllPopups() || KeyManager.cleanupOnClick());");
                this.ClickMask("idClickmaskSnippet", "hideSnippetHelper(); hideSnippetWarning(); return false;");
                base.Response.Write("<span id=\"kbCursor\" style=\"display:none;position:absolute;z-index:1\"><img src=\"");
                base.Response.Write(this.StaticContentUrl("images/cursor.gif"));
                base.Response.Write("\" alt=\"&gt;\" /></span>");
            }
            // The case-ID popup and the wiki popup prototype are written for every page that uses
            // this header.
            this.CaseIdPopup();
            this.WikiPopupPrototype();
        }
        
        /// <summary>
        /// Builds the query string rgixPlugins=&lt;joined paths&gt;&amp;sVersions=&lt;joined
        /// versions&gt;&amp;&lt;JS_VERSION&gt;. The last part is a bare token with no '='. With two
        /// plugins, each array holds two entries in the same plugin order before joining, so paths
        /// and versions line up.
        /// </summary>
        internal string Versions(string sInterface) {
            Wasabi.Runtime.Functional.Function<string[], string> JoinIfyStrings = new Lambda_Versions_12().__Create(this);
            CPlugin[] rgPlugin = this.PluginCache(null, null).PluginsForInterface(sInterface);
            string[] PluginPaths = ObdaLor.Core.Arrays.MapCPluginToString(rgPlugin, new Lambda_Versions_13().__Create(this));
            var Versions = ObdaLor.Core.Arrays.MapCPluginToString(rgPlugin, new Lambda_Versions_14().__Create(this));
            return string.Format(("rgixPlugins={0}&sVersions={1}&" + "{2}"), new object[] {
                        JoinIfyStrings.Invoke(PluginPaths),
                        JoinIfyStrings.Invoke(Versions),
                        JS_VERSION});
        }
        
        /// <summary>
        /// True when at least one cached plugin implements the named interface. While the cache is
        /// unavailable, the answer comes from the empty placeholder cache.
        /// </summary>
        internal bool HasPlugins(string sInterface) {
            CPlugin[] rgPlugins = null;
            bool fHasPlugins = false;
            rgPlugins = this.PluginCache(null, null).PluginsForInterface(sInterface);
            fHasPlugins = (rgPlugins.Length > 0);
            return fHasPlugins;
        }
        
        // Plugins implementing IPluginStaticJS or IPluginStaticCSS get their static files through a single tag.
        // The query string lists the plugins (rgixPlugins) and their versions (sVersions), so that a new
        // version of a plugin yields a new URL.
        internal void PluginJSTags() {
            // HasPlugins and then Versions each ask PluginCache for the same interface, so the tag
            // is written only when there is a plugin to list.
            if (this.HasPlugins("IPluginStaticJS")) {
                base.Response.Write("<script type=\"text/javascript\" src=\"staticJS.asp?");
                base.Response.Write(this.UnicodeClean(this.Versions("IPluginStaticJS")));
                base.Response.Write("\"></script>");
            }
        }
        
        /// <summary>
        /// Mirrors PluginJSTags for IPluginStaticCSS, writing a single stylesheet link to
        /// styles.asp with the same query format.
        /// </summary>
        internal void PluginCSSTags() {
            if (this.HasPlugins("IPluginStaticCSS")) {
                base.Response.Write("<link type=\"text/css\" rel=\"stylesheet\" href=\"styles.asp?");
                base.Response.Write(this.UnicodeClean(this.Versions("IPluginStaticCSS")));
                base.Response.Write("\" />");
            }
        }
        
        /// <summary>
        /// Writes only the head: no script globals, no feeds and no body tag, so the caller writes
        /// the body. Unlike HtmlHeader, which passes null, this passes fForceMediaPrint (false by
        /// default) to LoadStyles.
        /// </summary>
        [Picture]
        internal void HtmlHeaderMinimal(string sTitle, bool fGoogleStopsHere, string sExtraCSS, [Optional] bool? fForceMediaPrint) {
            if (!fForceMediaPrint.HasValue) {
                fForceMediaPrint = false;;
            }
            this.HtmlHeaderBegin(sTitle, fGoogleStopsHere);
            this.LoadStyles(sExtraCSS, fForceMediaPrint);
            this.HtmlHeaderEnd();
        }
        
        /// <summary>
        /// Leaves the head element open, so a call to HtmlHeaderEnd must follow. In between,
        /// HtmlHeader writes scripts and links and HtmlHeaderMinimal writes styles.
        /// </summary>
        [Picture]
        internal void HtmlHeaderBegin(string sTitle, bool fGoogleStopsHere) {
            base.Response.Write(" <!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/" +
                    "xhtml1-transitional.dtd\"> ");
            base.Response.Write("<html xmlns:fb>");
            base.Response.Write("<head>");
            // The X-UA-Compatible meta is placed ahead of the other head content so that IE8
            // honours it and renders as IE7.
            if (this.IsIE8()) {
                base.Response.Write("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=EmulateIE7;\" />");
            }
            base.Response.Write("<meta http-equiv=\"Content-Type\" content=\"text/html;charset=" + "utf-8" + "\" />");
            this.IE9JumpList();
            // Only nofollow is written; the page itself is not marked noindex.
            if (fGoogleStopsHere) {
                base.Response.Write("<meta name=\"robots\" content=\"nofollow\" />");
            }
            base.Response.Write("<title>");
            // The title passes through UnicodeClean before it is written.
            base.Response.Write(this.UnicodeClean(sTitle));
            base.Response.Write("</title>");
        }
        
        /// <summary>
        /// Chooses the favicon by the same platform-chrome check used for fPlatformChrome, then
        /// closes the head that HtmlHeaderBegin opened.
        /// </summary>
        [Picture]
        internal void HtmlHeaderEnd() {
            bool fUsingChrome = false;
            fUsingChrome = this.Apps().Platform.IsPgPlatformChrome(pg);
            if (fUsingChrome) {
                base.Response.Write("<link rel=\"shortcut icon\" href=\"favicon.ico\" type=\"image/ico\" />");
            }
            else {
                // Outside the platform chrome, use the DrataRa branding icon.
                base.Response.Write("<link rel=\"shortcut icon\" href=\"favicon_fb.ico\" type=\"image/ico\" />");
            }
            base.Response.Write("</head>");
        }
        
        /// <summary>
        /// Writes the meta tags Internet Explorer 9 uses for pinned sites. The name and tooltip are
        /// FB_DRATARA, " - " and the host prefix, attribute-encoded. Each task content lists name,
        /// action-uri and icon-uri separated by semicolons.
        /// </summary>
        internal void IE9JumpList() {
            base.Response.Write("\r\n" +
                    "\t<meta name=\"application-name\" content=\"");
            base.Response.Write(this.HtmlAttributeEncode((FB_DRATARA + (" - " + this.GetURLPrefixNoProtocol()))));
            base.Response.Write("\" />\r\n" +
                    "\t<meta name=\"msapplication-tooltip\" content=\"");
            base.Response.Write(this.HtmlAttributeEncode((FB_DRATARA + (" - " + this.GetURLPrefixNoProtocol()))));
            base.Response.Write("\" />\r\n" +
                    "\t<meta name=\"msapplication-task\" content=\"name=");
            base.Response.Write(FB_LIST);
            base.Response.Write(";action-uri=default.asp?pg=pgList;icon-uri=images/jumplist/list_cases.ico\" />\r\n" +
                    "\t<meta name=\"msapplication-task\" content=\"name=");
            base.Response.Write(FB_NEW_BUG);
            base.Response.Write(";action-uri=default.asp?pg=pgEditBug&amp;command=new;icon-uri=images/jumplist/new_case.i" +
                    "co\" />\r\n" +
                    "\t<meta name=\"msapplication-task\" content=\"name=");
            base.Response.Write(FB_SEND_EMAIL);
            base.Response.Write(";action-uri=default.asp?pg=pgEditBug&amp;command=newemail;icon-uri=images/jumplist/send_" +
                    "email.ico\" />");
            // The Kiln task is added only when at least one Kiln license exists, and its action
            // URI is the app's Url.
            if (this.Apps().Kiln.HasAtLeastOneLicense()) {
                base.Response.Write("<meta name=\"msapplication-task\" content=\"name=");
                base.Response.Write(FB_KILN);
                base.Response.Write(";action-uri=");
                base.Response.Write(this.Apps().Kiln.Url);
                base.Response.Write(";icon-uri=images/jumplist/kiln.ico\" />");
            }
            // The help task is written for every page, after the optional Kiln task.
            base.Response.Write("<meta name=\"msapplication-task\" content=\"name=");
            base.Response.Write(FB_DRATARA_HELP);
            base.Response.Write(";action-uri=http://dratara.stackexchange.com/documentation;icon-uri=images/jumplist/" +
                    "help.ico\" />");
        }
    }
}
