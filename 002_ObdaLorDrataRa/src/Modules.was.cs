/*
 * Sets up the request's modules. Each guarded start-up sets its own HasRun flag before doing
 * anything else, so a second call on the same __Global, or a call from inside its own body,
 * returns at once and leaves the module globals as the first run left them. A start-up with work
 * clears or creates the globals it owns: tokens and editor messages become "", the person list's
 * option cache becomes null, the contact cache is new, and the JavaScript function map is set up.
 * The guarded start-ups with an empty body only record that they ran. The unguarded ones do
 * nothing, so calling them any number of times, in any order, is harmless. The nested class Obj is
 * a one-field holder whose changes are shared by every holder of the same reference.
 */
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The module start-ups that Includes_was and DrataRaClasses_inc call once per request. A
	/// module with globals to set guards itself with its HasRun flag, as default_was does; a
	/// module with no start-up work has an empty one.
	/// </summary>
	internal partial class __Global
	{
		// Module globals no other file declares: the preheader's database type flag and trial
		// state, the person list's filter-option cache, the plugin field-name pattern and the
		// text the lock test's callbacks append to.
		public int g_UnicodeChar;
		public bool g_fTrialDisabled;
		/// <summary>
		/// CPersonList_was sets this to null on its first run, so options left from before that run
		/// are dropped; later calls in the same request keep whatever was stored after it.
		/// </summary>
		public string[][] g_rgrgsFilterOptions;
		/// <summary>
		/// None of these start-ups assigns this pattern, so it stays null until other code of
		/// __Global sets it.
		/// </summary>
		private System.Text.RegularExpressions.Regex rePluginFieldEscaper;
		/// <summary>
		/// testLock_was empties this text on its first run, so the callbacks' appended text starts
		/// from "" rather than from a leftover value.
		/// </summary>
		public string g_sTestLockLambda;

		/// <summary>
		/// The flag is set before errToken is cleared. A later call therefore keeps any error text
		/// set after the first run instead of wiping it.
		/// </summary>
		internal void actionToken_was() { if (actionToken_wasHasRun) return; actionToken_wasHasRun = true;
			errToken = "";
		}
		/// <summary>
		/// Only the first call creates a CContactCache. Later calls keep that same instance in
		/// s_ccc, so what it holds lasts for the rest of the request.
		/// </summary>
		internal void CContactCache_was() { if (CContactCache_wasHasRun) return; CContactCache_wasHasRun = true;
			s_ccc = new CContactCache();
		}
		internal void CPersonList_was() { if (CPersonList_wasHasRun) return; CPersonList_wasHasRun = true;
			g_rgrgsFilterOptions = null;
		}
		/// <summary>
		/// Both the editor view and the install error start as "" on the first run. A later call
		/// does not clear text set since then.
		/// </summary>
		internal void PluginEditor_was() { if (PluginEditor_wasHasRun) return; PluginEditor_wasHasRun = true;
			g_sPluginEditorView = "";
			errPluginEditorInstall = "";
		}
		internal void testLock_was() { if (testLock_wasHasRun) return; testLock_wasHasRun = true;
			g_sTestLockLambda = "";
		}
		/// <summary>
		/// These guarded start-ups have no body. The only effect of a call is setting the flag, so
		/// any check of that flag reads true afterwards.
		/// </summary>
		internal void CBugOutline_was() { if (CBugOutline_wasHasRun) return; CBugOutline_wasHasRun = true; }
		internal void CCategory_was() { if (CCategory_wasHasRun) return; CCategory_wasHasRun = true; }
		internal void CGridColumnList_was() { if (CGridColumnList_wasHasRun) return; CGridColumnList_wasHasRun = true; }
		internal void CGridColumn_was() { if (CGridColumn_wasHasRun) return; CGridColumn_wasHasRun = true; }
		internal void CPluginAPI_was() { if (CPluginAPI_wasHasRun) return; CPluginAPI_wasHasRun = true; }
		/// <summary>
		/// The guard means SetJsFxnMap runs at most once per __Global, however many pages include
		/// the packaged JavaScript module.
		/// </summary>
		internal void PackagedJS_was() { if (PackagedJS_wasHasRun) return; PackagedJS_wasHasRun = true; SetJsFxnMap(); }
		internal void dlgBugEditing_was() { if (dlgBugEditing_wasHasRun) return; dlgBugEditing_wasHasRun = true; }
		internal void editFavorites_was() { if (editFavorites_wasHasRun) return; editFavorites_wasHasRun = true; }
		internal void fileType_was() { if (fileType_wasHasRun) return; fileType_wasHasRun = true; }
		internal void showVSSdiff_was() { if (showVSSdiff_wasHasRun) return; showVSSdiff_wasHasRun = true; }
		internal void stylesWiki_was() { if (stylesWiki_wasHasRun) return; stylesWiki_wasHasRun = true; }
		internal void testFragmentCache_was() { if (testFragmentCache_wasHasRun) return; testFragmentCache_wasHasRun = true; }
		internal void util_was() { if (util_wasHasRun) return; util_wasHasRun = true; }
		/// <summary>
		/// These start-ups have neither a guard nor a body. Any work added to one needs its own
		/// HasRun flag and the guard used above, or it would run again on each call.
		/// </summary>
		internal void AdminDashboard_was() { }
		internal void BugDisplay_was() { }
		internal void CAreaList_was() { }
		internal void CArea_was() { }
		internal void CAttachmentList_was() { }
		internal void CAttachment_was() { }
		internal void CBayesianLearner_was() { }
		internal void CBayesianSorter_was() { }
		internal void CBugEnumerator_was() { }
		internal void CBugRelationList_was() { }
		internal void CBugRelation_was() { }
		internal void CCSSScrubber_was() { }
		internal void CCVS_was() { }
		internal void CContactInfo_was() { }
		internal void CCustomerRelationList_was() { }
		internal void CDBCopier_was() { }
		internal void CDailyTask_was() { }
		internal void CDefaultTemplate_was() { }
		internal void CDialogItem_was() { }
		internal void CDialogTemplate_was() { }
		internal void CDialog_was() { }
		internal void CDiscussEmail_was() { }
		internal void CDiscussGroup_was() { }
		internal void CDiscussLayout_was() { }
		internal void CDiscussTopic_was() { }
		internal void CDraft_was() { }
		internal void CDuplicates_was() { }
		internal void CEditableTable_was() { }
		internal void CEstimatedTask_was() { }
		internal void CFilterList_was() { }
		internal void CFilter_was() { }
		internal void CFixForList_was() { }
		internal void CFixFor_was() { }
		internal void CHistoricalEstimate_was() { }
		internal void CHolidayList_was() { }
		internal void CHoliday_was() { }
		internal void CHttpClient_was() { }
		internal void CIndexFile_was() { }
		internal void CLock_was() { }
		internal void CMailQueue_was() { }
		internal void CMailboxList_was() { }
		internal void CNotificationList_was() { }
		internal void CNotification_was() { }
		internal void CPermissionGroup_was() { }
		internal void CPluginKeyValueTable_was() { }
		internal void CPluginPostFile_was() { }
		internal void CPrediction_was() { }
		internal void CProjectList_was() { }
		internal void CProjectView_was() { }
		internal void CProject_was() { }
		internal void CQueryTranslator_was() { }
		internal void CRegressionLine_was() { }
		internal void CRepository_was() { }
		internal void CRequestWrapper_was() { }
		internal void CRevision_was() { }
		internal void CSearchPlugin_was() { }
		internal void CSiteConfiguration_was() { }
		internal void CSnippetList_was() { }
		internal void CSnippet_was() { }
		internal void CSqlSearcher_was() { }
		internal void CStatistics_was() { }
		internal void CTemplate_was() { }
		internal void CTimeZoneApi_was() { }
		internal void CTokenAssociation_was() { }
		internal void CTokenBag_was() { }
		internal void CToken_was() { }
		internal void CTrainingRequest_was() { }
		internal void CWikiExternalLink_was() { }
		internal void CWikiLink_was() { }
		internal void CWikiLinker_was() { }
		internal void CWikiPage_was() { }
		internal void CWikiTemplatePlaceholder_was() { }
		internal void CWikiURLParser_was() { }
		internal void CWikiViewIndex_was() { }
		internal void CWikiView_was() { }
		internal void CWiki_was() { }
		internal void ClonePerson_was() { }
		internal void Conversion_was() { }
		internal void Css_was() { }
		internal void DateTimes_was() { }
		internal void Forms_was() { }
		internal void HelpTips_was() { }
		internal void Html_was() { }
		internal void IDiffable_was() { }
		internal void JavaScript_was() { }
		internal void LDAP_was() { }
		internal void MailUtil_was() { }
		internal void PageDisplay_was() { }
		internal void Taggable_was() { }
		internal void ThistleUtil_was() { }
		internal void Url_was() { }
		internal void XML_was() { }
		internal void arrays_was() { }
		internal void calendar_was() { }
		internal void chrome_was() { }
		internal void crc_was() { }
		internal void dbCopy_was() { }
		internal void discuss_was() { }
		internal void download2_was() { }
		internal void ebs_was() { }
		internal void editBug2_was() { }
		internal void editExtras_was() { }
		internal void editFilter_was() { }
		internal void editHolidays_was() { }
		internal void editProjects_was() { }
		internal void editSettings_was() { }
		internal void editTags_was() { }
		internal void editTimesheet_was() { }
		internal void editWorkingOn_was() { }
		internal void estimatorPage_was() { }
		internal void importBugzilla2_was() { }
		internal void logOn_was() { }
		internal void miniReports_was() { }
		internal void prediction_was() { }
		internal void restApi_was() { }
		internal void scheduleMaint_was() { }
		internal void screenshot_was() { }
		internal void search_was() { }
		internal void serverInfo_was() { }
		internal void snippetJS_was() { }
		internal void statistics_was() { }
		internal void strings_was() { }
		internal void testCSSScrubber_was() { }
		internal void testChrW_was() { }
		internal void testDBUpgrade_was() { }
		internal void testDateMapping_was() { }
		internal void testDiffPatch_was() { }
		internal void testErrorHandling_was() { }
		internal void testHTMLScrubber_was() { }
		internal void testHttpClient_was() { }
		internal void testIPV6_was() { }
		internal void testLambda_was() { }
		internal void testMD5Hash_was() { }
		internal void testMailUtil_was() { }
		internal void testPermissioning_was() { }
		internal void testSort_was() { }
		internal void testTimeValue_was() { }
		internal void testTimeZone_was() { }
		internal void testTokenizer_was() { }
		internal void testTypeName_was() { }
		internal void testUtil_was() { }
		internal void testVBTrans_was() { }
		internal void webCleanupHandler_was() { }
		internal void wikiimport_was() { }
	}

	/// <summary>
	/// The object the lambda tests pass by reference: a change to i inside a lambda is seen by
	/// the caller.
	/// </summary>
	internal class Obj
	{
		/// <summary>
		/// This is a plain field that starts at 0. Because Obj is a class, a lambda given the
		/// reference changes the same object the caller reads.
		/// </summary>
		public int i;
	}
}
