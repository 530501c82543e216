/*
 * Routes one requested action, held in the pre field, to the handler method for that action.
 * RunPre first asks Apps() whether the action is allowed and returns quietly if it is not. It then
 * checks the request token for that action and sends failures to OnActionTokenFail; only when both
 * checks pass does the switch call exactly one parameterless handler. Because handlers take no
 * arguments, any input they need comes from state the instance already holds, as pre does here. A
 * value that matches no case label ends the call with no action and no error.
 */
using System.Data.OleDb;
using System.DirectoryServices;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ObdaLor.DiffPatch;
using ObdaLor.Ferret;
using ObdaLor.Plugins;
using ObdaLor.Search;
using ObdaLor.Utilities;
using Wasabi.Runtime;
using System.Web.Caching;

namespace ObdaLor.DrataRa {
	// Defines global functions for DrataRa
	
		#region GLOBALS
		internal partial class __Global : GlobalBase {
		/// <summary>
		/// Returns nothing, so callers see the outcome only through the side effects of the chosen
		/// handler or of OnActionTokenFail.
		/// </summary>
		internal void RunPre() {
			// The permission check runs first, so an action that is not allowed never reaches the
			// token check and never triggers OnActionTokenFail. This early return is silent and
			// calls no failure method.
			if (!(Apps().IsPreAllowed(pre))) {
				return ;
			}
			// The token check receives the same action name as the permission check. A failing
			// token stops here and no handler runs.
			if (!(CheckRequestToken(pre))) {
				// The return after this call keeps a request with a bad token from going on into
				// the switch and running its handler anyway.
				OnActionTokenFail(pre);
				return ;
			}
			// C# matches string cases by exact, case-sensitive comparison, so "PreLogon" or
			// "prelogon" would hit no label. A null pre also matches none, since there is no
			// default branch. Each case ends in break, so at most one handler runs per call.
			switch (pre) {
				// Labels and handler names match one to one except in two places: the
				// AJAX_TOKENS_EXTRA constant routes to preSubmitBug, and prePrefs and
				// prePrefsAdmin share one handler.
				case "preLogon": {
				preLogon();
				break;
				}
				case "preLogOff": {
				preLogOff();
				break;
				}
				case "preSignup": {
				preSignup();
				break;
				}
				case "preResetPassword": {
				preResetPassword();
				break;
				}
				case "preForgotPassword": {
				preForgotPassword();
				break;
				}
				case "preUninstallKilnPlugin": {
				preUninstallKilnPlugin();
				break;
				}
				case "preInstallLicense": {
				preInstallLicense();
				break;
				}
				case "preConfigureInitial": {
				preConfigureInitial();
				break;
				}
				// A case label must be a compile-time constant, so AJAX_TOKENS_EXTRA has to be a
				// const string. If its value ever equalled another label here, the duplicate case
				// would fail to compile. Changing its value changes which incoming action name
				// reaches preSubmitBug.
				case AJAX_TOKENS_EXTRA: {
				preSubmitBug();
				break;
				}
				case "preWikiUpload": {
				preWikiUpload();
				break;
				}
				case "preWikiNewPage": {
				preWikiNewPage();
				break;
				}
				case "preWikiIndex": {
				preWikiIndex();
				break;
				}
				case "preSendAdminMail": {
				preSendAdminMail();
				break;
				}
				case "preDiscussSubmitReply": {
				preDiscussSubmitReply();
				break;
				}
				case "preDiscussEmailReply": {
				preDiscussEmailReply();
				break;
				}
				case "preSaveDraft": {
				preSaveDraft();
				break;
				}
				case "preDiscardDraft": {
				preDiscardDraft();
				break;
				}
				case "preSaveWikiPage": {
				preSaveWikiPage();
				break;
				}
				case "preSaveTemplate": {
				preSaveTemplate();
				break;
				}
				case "preSaveWiki": {
				preSaveWiki();
				break;
				}
				case "preDeleteTemplate": {
				preDeleteTemplate();
				break;
				}
				case "preDeleteWiki": {
				preDeleteWiki();
				break;
				}
				case "preUndeleteWiki": {
				preUndeleteWiki();
				break;
				}
				case "preReassignDeactivated": {
				preReassignDeactivated();
				break;
				}
				case "preDeleteMessage": {
				preDeleteMessage();
				break;
				}
				case "preResetStuckMessages": {
				preResetStuckMessages();
				break;
				}
				case "preDeletePopMessage": {
				preDeletePopMessage();
				break;
				}
				case "preMessageStuck": {
				preMessageStuck();
				break;
				}
				case "preDeleteLicenses": {
				preDeleteLicenses();
				break;
				}
				case "preDiscussDelete": {
				preDiscussDelete();
				break;
				}
				case "preDiscussReviewTopics": {
				preDiscussReviewTopics();
				break;
				}
				case "preMoveDiscussReviewTopics": {
				preMoveDiscussReviewTopics();
				break;
				}
				case "preDiscussCustomize": {
				preDiscussCustomize();
				break;
				}
				case "preDeleteNotification": {
				preDeleteNotification();
				break;
				}
				case "preDeleteLogo": {
				preDeleteLogo();
				break;
				}
				case "preConfigure": {
				preConfigure();
				break;
				}
				case "preFixHierarchy": {
				preFixHierarchy();
				break;
				}
				case "preUndeleteProject": {
				preUndeleteProject();
				break;
				}
				case "preDeleteFixFor": {
				preDeleteFixFor();
				break;
				}
				case "preUndeleteFixFor": {
				preUndeleteFixFor();
				break;
				}
				case "preEditProject": {
				preEditProject();
				break;
				}
				case "preNewProject": {
				preNewProject();
				break;
				}
				case "preDeleteProject": {
				preDeleteProject();
				break;
				}
				case "preEditGroup": {
				preEditGroup();
				break;
				}
				case "preEditPermissions": {
				preEditPermissions();
				break;
				}
				case "preEditArea": {
				preEditArea();
				break;
				}
				case "preNewArea": {
				preNewArea();
				break;
				}
				case "preDeleteWikiPage": {
				preDeleteWikiPage();
				break;
				}
				case "preDeleteArea": {
				preDeleteArea();
				break;
				}
				case "preDeleteDiscussGroup": {
				preDeleteDiscussGroup();
				break;
				}
				case "preChangePriorities": {
				preChangePriorities();
				break;
				}
				case "preEditFixFor": {
				preEditFixFor();
				break;
				}
				case "preNewFixFor": {
				preNewFixFor();
				break;
				}
				case "preSendMassMail": {
				preSendMassMail();
				break;
				}
				case "preChangeDispatcho": {
				preChangeDispatcho();
				break;
				}
				case "preDeleteDispatcho": {
				preDeleteDispatcho();
				break;
				}
				case "preDiscussSubmitGroup": {
				preDiscussSubmitGroup();
				break;
				}
				case "preSetupPasswords": {
				preSetupPasswords();
				break;
				}
				case "preSetupLDAP": {
				preSetupLDAP();
				break;
				}
				case "preCreateFromLDAP": {
				preCreateFromLDAP();
				break;
				}
				case "preClonePerson": {
				preClonePerson();
				break;
				}
				case "preEditPlugin": {
				preEditPlugin();
				break;
				}
				case "preShowError": {
				preShowError();
				break;
				}
				case "preSQL": {
				preSQL();
				break;
				}
				case "preAddColumn": {
				preAddColumn();
				break;
				}
				case "preRemoveColumn": {
				preRemoveColumn();
				break;
				}
				case "preReorderColumns": {
				preReorderColumns();
				break;
				}
				case "preResizeColumns": {
				preResizeColumns();
				break;
				}
				case "preToggleBugViewField": {
				preToggleBugViewField();
				break;
				}
				case "preToggleFieldPalette": {
				preToggleFieldPalette();
				break;
				}
				case "preHideHelpTip": {
				preHideHelpTip();
				break;
				}
				case "preSaveReleaseNotes": {
				preSaveReleaseNotes();
				break;
				}
				case "preSpam": {
				preSpam();
				break;
				}
				case "preMarkViewed": {
				preMarkViewed();
				break;
				}
				case "preMove": {
				preMove();
				break;
				}
				// This label and the next call the same combined handler, so any change to that
				// handler affects both action names. Treating them differently means adding a
				// separate handler and repointing one of the two cases.
				case "prePrefs": {
				prePrefs_prePrefsAdmin();
				break;
				}
				case "prePrefsAdmin": {
				prePrefs_prePrefsAdmin();
				break;
				}
				case "preDeleteFilter": {
				preDeleteFilter();
				break;
				}
				case "preEditHoliday": {
				preEditHoliday();
				break;
				}
				case "preNewHoliday": {
				preNewHoliday();
				break;
				}
				case "preDeleteHoliday": {
				preDeleteHoliday();
				break;
				}
				case "preCloseTimeInterval": {
				preCloseTimeInterval();
				break;
				}
				case "preDeleteInterval": {
				preDeleteInterval();
				break;
				}
				case "preEditInterval": {
				preEditInterval();
				break;
				}
				case "preWorkOn": {
				preWorkOn();
				break;
				}
				// The doc-list labels from here through preDocListToggle each map to their own
				// handler. A newly added label here is reached only when Apps().IsPreAllowed
				// returns true for it, because that check runs before the switch.
				case "preDocListAdd": {
				preDocListAdd();
				break;
				}
				case "preDocListRemove": {
				preDocListRemove();
				break;
				}
				case "preDocListBulkRemove": {
				preDocListBulkRemove();
				break;
				}
				case "preDocListMoveUp": {
				preDocListMoveUp();
				break;
				}
				case "preDocListMoveDown": {
				preDocListMoveDown();
				break;
				}
				case "preDocListMove": {
				preDocListMove();
				break;
				}
				case "preDocListToggle": {
				preDocListToggle();
				break;
				}
				case "preEnterEstimate": {
				preEnterEstimate();
				break;
				}
				case "preCheckIntervalEdit": {
				preCheckIntervalEdit();
				break;
				}
				case "preEditEstimate": {
				preEditEstimate();
				break;
				}
				case "preChangeWorkOnAlaCarte": {
				preChangeWorkOnAlaCarte();
				break;
				}
				case "preSearch": {
				preSearch();
				break;
				}
				case "preMultiSearch": {
				preMultiSearch();
				break;
				}
				case "preSaveFilterSwapDisplayMode": {
				preSaveFilterSwapDisplayMode();
				break;
				}
				case "preSaveFilterChangeView": {
				preSaveFilterChangeView();
				break;
				}
				case "preSearchChangeView": {
				preSearchChangeView();
				break;
				}
				case "preSearchChangeSort": {
				preSearchChangeSort();
				break;
				}
				case "preSaveFilterChangeSort": {
				preSaveFilterChangeSort();
				break;
				}
				case "preSaveFilterEZ": {
				preSaveFilterEZ();
				break;
				}
				case "preSaveFilterRecent": {
				preSaveFilterRecent();
				break;
				}
				case "preSaveFilterScheduleItem": {
				preSaveFilterScheduleItem();
				break;
				}
				// The filter-saving variants are separate labels rather than one handler with a
				// mode. Each one, such as preSaveFilterEZ or preSaveFilterRecent, is reached only
				// by its exact name.
				case "preSaveFilter": {
				preSaveFilter();
				break;
				}
				case "preSaveSearchAsFilter": {
				preSaveSearchAsFilter();
				break;
				}
				case "preSaveFilterFixFor": {
				preSaveFilterFixFor();
				break;
				}
				case "preSaveFilterProject": {
				preSaveFilterProject();
				break;
				}
				case "preSaveFilterDueToday": {
				preSaveFilterDueToday();
				break;
				}
				case "preSaveFilterPastDue": {
				preSaveFilterPastDue();
				break;
				}
				case "preSaveFilterPriority": {
				preSaveFilterPriority();
				break;
				}
				case "preSaveFilterSentBy": {
				preSaveFilterSentBy();
				break;
				}
				case "preSaveCurrentFilter": {
				preSaveCurrentFilter();
				break;
				}
				case "preSaveCurrentFilterAs": {
				preSaveCurrentFilterAs();
				break;
				}
				case "preShareFilter": {
				preShareFilter();
				break;
				}
				case "preLoadFilter": {
				preLoadFilter();
				break;
				}
				case "preOpenSpamFilter": {
				preOpenSpamFilter();
				break;
				}
				case "preSaveInboxFilter": {
				preSaveInboxFilter();
				break;
				}
				case "preDeleteFile": {
				preDeleteFile();
				break;
				}
				case "preSubscribe": {
				preSubscribe();
				break;
				}
				case "preUnsubscribe": {
				preUnsubscribe();
				break;
				}
				case "preDismissVersionMessage": {
				preDismissVersionMessage();
				break;
				}
				case "preDismissContractMessage": {
				preDismissContractMessage();
				break;
				}
				case "preStoreSearchLog": {
				preStoreSearchLog();
				break;
				}
				case "preResetSearch": {
				preResetSearch();
				break;
				}
				case "preForceUnlockSearch": {
				preForceUnlockSearch();
				break;
				}
				case "preResetSorter": {
				preResetSorter();
				break;
				}
				case "preResetStatistics": {
				preResetStatistics();
				break;
				}
				// The position of a case in this list has no effect on which one is chosen,
				// because a string switch selects by value. Cases can be regrouped freely as long
				// as no label appears twice.
				case "prePostTimesheet": {
				prePostTimesheet();
				break;
				}
				case "preNewSnippet": {
				preNewSnippet();
				break;
				}
				case "preEditSnippet": {
				preEditSnippet();
				break;
				}
				case "preDeleteSnippet": {
				preDeleteSnippet();
				break;
				}
				case "preNewRepository": {
				preNewRepository();
				break;
				}
				case "preFirstEditRepository": {
				preFirstEditRepository();
				break;
				}
				case "preEditRepository": {
				preEditRepository();
				break;
				}
				case "preDeleteRepository": {
				preDeleteRepository();
				break;
				}
				case "preSetMostRecentEventFirst": {
				preSetMostRecentEventFirst();
				break;
				}
				case "preSetMilestone": {
				preSetMilestone();
				break;
				}
				case "preChangeBug": {
				preChangeBug();
				break;
				}
				case "preSaveWorkingSchedule": {
				preSaveWorkingSchedule();
				break;
				}
				case "preDiscardEst": {
				preDiscardEst();
				break;
				}
				case "preEditProjectPercentTime": {
				preEditProjectPercentTime();
				break;
				}
				case "preDeleteProjectPercentTime": {
				preDeleteProjectPercentTime();
				break;
				}
				case "preTestEventLog": {
				preTestEventLog();
				break;
				}
				// The final case also ends in break. With no default after it, an unrecognised
				// action leaves RunPre after both checks have passed, without calling
				// OnActionTokenFail or any handler.
				case "preSetDefaultTemplate": {
				preSetDefaultTemplate();
				break;
				}
			}
		}		}
		#endregion
	}
