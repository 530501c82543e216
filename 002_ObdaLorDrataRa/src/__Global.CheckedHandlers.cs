/*
 * Each wrapper puts a role check in front of one Raw-prefixed handler, so the handler runs only
 * when its check passes. The pre-prefixed wrappers have no else branch: when the check fails they
 * return having done nothing. The pg-prefixed wrappers call NoPermissionsPg when the check fails,
 * so exactly one of the page or the denial runs on each call. A few wrappers in both groups have
 * no condition and call their raw handler every time. None of these methods keeps state between
 * calls.
 */
using Wasabi.Runtime;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;

namespace ObdaLor.DrataRa {
internal partial class  __Global : GlobalBase {
    /// <summary>
    /// Requires IsAnyKindOfAdmin. If it returns false this method does nothing, and none of
    /// RawpreEditArea's work happens for the request.
    /// </summary>
    internal void  preEditArea() {
        // With no else branch, a refused caller gets neither the edit step nor a denial page from
        // this method, unlike the pg wrappers further down.
        if (IsAnyKindOfAdmin()) {
            RawpreEditArea();
        }
    }
    
    /// <summary>
    /// Same admin-tier gate as the edit step above, so a caller who may edit areas may also create
    /// them, and a caller who may not can do neither.
    /// </summary>
    internal void  preNewArea() {
        if (IsAnyKindOfAdmin()) {
            RawpreNewArea();
        }
    }
    
    /// <summary>
    /// The wiki deletion step needs the same IsAnyKindOfAdmin result as the area steps around it.
    /// On refusal it is silently skipped.
    /// </summary>
    internal void  preDeleteWikiPage() {
        if (IsAnyKindOfAdmin()) {
            RawpreDeleteWikiPage();
        }
    }
    
    /// <summary>
    /// The area deletion step is gated on IsAnyKindOfAdmin, while pgDeleteArea further down needs
    /// only IsNormalUser. A caller passing only the second check can reach the page, but this step
    /// does nothing for them.
    /// </summary>
    internal void  preDeleteArea() {
        if (IsAnyKindOfAdmin()) {
            RawpreDeleteArea();
        }
    }
    
    /// <summary>
    /// Discussion-group deletion uses the admin-tier gate, the same check as preDiscussSubmitGroup
    /// below.
    /// </summary>
    internal void  preDeleteDiscussGroup() {
        if (IsAnyKindOfAdmin()) {
            RawpreDeleteDiscussGroup();
        }
    }
    
    /// <summary>
    /// Priority changes use the admin-tier check here, but the priority list page,
    /// pgListPriorities, tests IsAdmin. These are two separate calls and do not have to agree for a
    /// given caller.
    /// </summary>
    internal void  preChangePriorities() {
        if (IsAnyKindOfAdmin()) {
            RawpreChangePriorities();
        }
    }
    
    /// <summary>
    /// Fix-for edits need IsAnyKindOfAdmin, while pgEditFixFor further down needs only
    /// IsNormalUser. Keep both in mind when changing who may edit fix-fors.
    /// </summary>
    internal void  preEditFixFor() {
        if (IsAnyKindOfAdmin()) {
            RawpreEditFixFor();
        }
    }
    
    internal void  preNewFixFor() {
        if (IsAnyKindOfAdmin()) {
            RawpreNewFixFor();
        }
    }
    
    /// <summary>
    /// Mass mail is sent only past the admin-tier check. The compose page, pgComposeMassMail, tests
    /// IsAdmin instead.
    /// </summary>
    internal void  preSendMassMail() {
        if (IsAnyKindOfAdmin()) {
            RawpreSendMassMail();
        }
    }
    
    /// <summary>
    /// Dispatcho changes and deletions pass through IsAnyKindOfAdmin, while every dispatcho page
    /// below tests IsAdmin.
    /// </summary>
    internal void  preChangeDispatcho() {
        if (IsAnyKindOfAdmin()) {
            RawpreChangeDispatcho();
        }
    }
    
    internal void  preDeleteDispatcho() {
        if (IsAnyKindOfAdmin()) {
            RawpreDeleteDispatcho();
        }
    }
    
    internal void  preDiscussSubmitGroup() {
        if (IsAnyKindOfAdmin()) {
            RawpreDiscussSubmitGroup();
        }
    }
    
    /// <summary>
    /// Password setup is skipped entirely unless IsAnyKindOfAdmin returns true.
    /// </summary>
    internal void  preSetupPasswords() {
        if (IsAnyKindOfAdmin()) {
            RawpreSetupPasswords();
        }
    }
    
    /// <summary>
    /// The LDAP setup step shares the admin-tier gate with password setup just above.
    /// </summary>
    internal void  preSetupLDAP() {
        if (IsAnyKindOfAdmin()) {
            RawpreSetupLDAP();
        }
    }
    
    /// <summary>
    /// From here a few actions test IsAdmin rather than IsAnyKindOfAdmin. These are separate calls,
    /// so a caller admitted by the wider check gets through here only if IsAdmin also returns true.
    /// </summary>
    internal void  preCreateFromLDAP() {
        if (IsAdmin()) {
            RawpreCreateFromLDAP();
        }
    }
    
    /// <summary>
    /// Cloning a person needs IsAdmin, matching pgClonePerson further down, so the page and its
    /// action refuse the same callers.
    /// </summary>
    internal void  preClonePerson() {
        if (IsAdmin()) {
            RawpreClonePerson();
        }
    }
    
    /// <summary>
    /// Plugin edits require IsAdmin and do nothing otherwise.
    /// </summary>
    internal void  preEditPlugin() {
        if (IsAdmin()) {
            RawpreEditPlugin();
        }
    }
    
    /// <summary>
    /// This block has no condition: the bare braces only group the call, so the error step runs for
    /// every caller whatever the role checks would say.
    /// </summary>
    internal void  preShowError() {
        {
            RawpreShowError();
        }
    }
    
    /// <summary>
    /// The SQL step runs only when IsAdmin returns true. Otherwise the call returns with nothing
    /// executed.
    /// </summary>
    internal void  preSQL() {
        if (IsAdmin()) {
            RawpreSQL();
        }
    }
    
    /// <summary>
    /// From here most per-user view, column and filter actions test IsNormalUser alone. A caller
    /// for whom only IsCommunityUser is true gets nothing done by these.
    /// </summary>
    internal void  preAddColumn() {
        if (IsNormalUser()) {
            RawpreAddColumn();
        }
    }
    
    internal void  preRemoveColumn() {
        if (IsNormalUser()) {
            RawpreRemoveColumn();
        }
    }
    
    internal void  preReorderColumns() {
        if (IsNormalUser()) {
            RawpreReorderColumns();
        }
    }
    
    internal void  preResizeColumns() {
        if (IsNormalUser()) {
            RawpreResizeColumns();
        }
    }
    
    /// <summary>
    /// Toggling a view field follows the same IsNormalUser rule as the column actions above it.
    /// </summary>
    internal void  preToggleBugViewField() {
        if (IsNormalUser()) {
            RawpreToggleBugViewField();
        }
    }
    
    internal void  preToggleFieldPalette() {
        if (IsNormalUser()) {
            RawpreToggleFieldPalette();
        }
    }
    
    internal void  preHideHelpTip() {
        if (IsNormalUser()) {
            RawpreHideHelpTip();
        }
    }
    
    /// <summary>
    /// Saving release notes needs IsNormalUser. A refused caller's save is dropped without a denial
    /// page.
    /// </summary>
    internal void  preSaveReleaseNotes() {
        if (IsNormalUser()) {
            RawpreSaveReleaseNotes();
        }
    }
    
    /// <summary>
    /// Marking spam is limited to callers IsNormalUser admits.
    /// </summary>
    internal void  preSpam() {
        if (IsNormalUser()) {
            RawpreSpam();
        }
    }
    
    /// <summary>
    /// This block is ungated like preShowError: marking as viewed runs for any caller, even though
    /// the neighbouring actions all check IsNormalUser.
    /// </summary>
    internal void  preMarkViewed() {
        {
            RawpreMarkViewed();
        }
    }
    
    /// <summary>
    /// The move step needs IsNormalUser and is skipped otherwise.
    /// </summary>
    internal void  preMove() {
        if (IsNormalUser()) {
            RawpreMove();
        }
    }
    
    /// <summary>
    /// The first pre wrapper in this file that also admits community users, through a second check
    /// joined by OR.
    /// </summary>
    internal void  prePrefs_prePrefsAdmin() {
        // C# evaluates || left to right and stops early. When IsNormalUser returns true,
        // IsCommunityUser is never called. If IsNormalUser is false and IsCommunityUser is true,
        // the raw step runs. If both are false, nothing runs.
        if (IsNormalUser() || IsCommunityUser()) {
            RawprePrefs_prePrefsAdmin();
        }
    }
    
    /// <summary>
    /// Filter deletion is normal-user only, like the save and load filter actions further down.
    /// </summary>
    internal void  preDeleteFilter() {
        if (IsNormalUser()) {
            RawpreDeleteFilter();
        }
    }
    
    /// <summary>
    /// Creating, editing and deleting holidays all test IsNormalUser. pgEditHoliday and
    /// pgDeleteHoliday below use the same check, so the pages and their actions refuse the same
    /// callers.
    /// </summary>
    internal void  preEditHoliday() {
        if (IsNormalUser()) {
            RawpreEditHoliday();
        }
    }
    
    internal void  preNewHoliday() {
        if (IsNormalUser()) {
            RawpreNewHoliday();
        }
    }
    
    internal void  preDeleteHoliday() {
        if (IsNormalUser()) {
            RawpreDeleteHoliday();
        }
    }
    
    /// <summary>
    /// The time-interval actions here and in the next two wrappers all require IsNormalUser.
    /// </summary>
    internal void  preCloseTimeInterval() {
        if (IsNormalUser()) {
            RawpreCloseTimeInterval();
        }
    }
    
    internal void  preDeleteInterval() {
        if (IsNormalUser()) {
            RawpreDeleteInterval();
        }
    }
    
    internal void  preEditInterval() {
        if (IsNormalUser()) {
            RawpreEditInterval();
        }
    }
    
    /// <summary>
    /// Starting work on an item needs IsNormalUser. preChangeWorkOnAlaCarte below uses the same
    /// check.
    /// </summary>
    internal void  preWorkOn() {
        if (IsNormalUser()) {
            RawpreWorkOn();
        }
    }
    
    /// <summary>
    /// Every DocList action from here through preDocListToggle accepts normal or community users.
    /// </summary>
    internal void  preDocListAdd() {
        // Short-circuit OR as in prePrefs_prePrefsAdmin: IsCommunityUser is consulted only after
        // IsNormalUser returns false.
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreDocListAdd();
        }
    }
    
    internal void  preDocListRemove() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreDocListRemove();
        }
    }
    
    internal void  preDocListBulkRemove() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreDocListBulkRemove();
        }
    }
    
    internal void  preDocListMoveUp() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreDocListMoveUp();
        }
    }
    
    internal void  preDocListMoveDown() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreDocListMoveDown();
        }
    }
    
    internal void  preDocListMove() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreDocListMove();
        }
    }
    
    internal void  preDocListToggle() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreDocListToggle();
        }
    }
    
    /// <summary>
    /// The estimate actions test IsNormalUser only. Community users are refused even though they
    /// may use the DocList actions above.
    /// </summary>
    internal void  preEnterEstimate() {
        if (IsNormalUser()) {
            RawpreEnterEstimate();
        }
    }
    
    internal void  preCheckIntervalEdit() {
        if (IsNormalUser()) {
            RawpreCheckIntervalEdit();
        }
    }
    
    internal void  preEditEstimate() {
        if (IsNormalUser()) {
            RawpreEditEstimate();
        }
    }
    
    internal void  preChangeWorkOnAlaCarte() {
        if (IsNormalUser()) {
            RawpreChangeWorkOnAlaCarte();
        }
    }
    
    /// <summary>
    /// Plain search is normal-user only here, yet the pgSearch page below also admits community
    /// users. A community caller can open that page while this step does nothing for them.
    /// </summary>
    internal void  preSearch() {
        if (IsNormalUser()) {
            RawpreSearch();
        }
    }
    
    /// <summary>
    /// Multi-search is wider than preSearch: it also runs for callers admitted only by
    /// IsCommunityUser.
    /// </summary>
    internal void  preMultiSearch() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreMultiSearch();
        }
    }
    
    internal void  preSaveFilterSwapDisplayMode() {
        if (IsNormalUser()) {
            RawpreSaveFilterSwapDisplayMode();
        }
    }
    
    internal void  preSaveFilterChangeView() {
        if (IsNormalUser()) {
            RawpreSaveFilterChangeView();
        }
    }
    
    internal void  preSearchChangeView() {
        if (IsNormalUser()) {
            RawpreSearchChangeView();
        }
    }
    
    internal void  preSearchChangeSort() {
        if (IsNormalUser()) {
            RawpreSearchChangeSort();
        }
    }
    
    internal void  preSaveFilterChangeSort() {
        if (IsNormalUser()) {
            RawpreSaveFilterChangeSort();
        }
    }
    
    internal void  preSaveFilterEZ() {
        if (IsNormalUser()) {
            RawpreSaveFilterEZ();
        }
    }
    
    internal void  preSaveFilterRecent() {
        if (IsNormalUser()) {
            RawpreSaveFilterRecent();
        }
    }
    
    internal void  preSaveFilterScheduleItem() {
        if (IsNormalUser()) {
            RawpreSaveFilterScheduleItem();
        }
    }
    
    /// <summary>
    /// All the saved-filter variants around this one share the IsNormalUser gate, so changing who
    /// may save filters means changing each wrapper in the run.
    /// </summary>
    internal void  preSaveFilter() {
        if (IsNormalUser()) {
            RawpreSaveFilter();
        }
    }
    
    internal void  preSaveSearchAsFilter() {
        if (IsNormalUser()) {
            RawpreSaveSearchAsFilter();
        }
    }
    
    internal void  preSaveFilterFixFor() {
        if (IsNormalUser()) {
            RawpreSaveFilterFixFor();
        }
    }
    
    internal void  preSaveFilterProject() {
        if (IsNormalUser()) {
            RawpreSaveFilterProject();
        }
    }
    
    internal void  preSaveFilterDueToday() {
        if (IsNormalUser()) {
            RawpreSaveFilterDueToday();
        }
    }
    
    internal void  preSaveFilterPastDue() {
        if (IsNormalUser()) {
            RawpreSaveFilterPastDue();
        }
    }
    
    internal void  preSaveFilterPriority() {
        if (IsNormalUser()) {
            RawpreSaveFilterPriority();
        }
    }
    
    internal void  preSaveFilterSentBy() {
        if (IsNormalUser()) {
            RawpreSaveFilterSentBy();
        }
    }
    
    /// <summary>
    /// Saving the current filter, and saving it under a new name in the next wrapper, both require
    /// IsNormalUser.
    /// </summary>
    internal void  preSaveCurrentFilter() {
        if (IsNormalUser()) {
            RawpreSaveCurrentFilter();
        }
    }
    
    internal void  preSaveCurrentFilterAs() {
        if (IsNormalUser()) {
            RawpreSaveCurrentFilterAs();
        }
    }
    
    /// <summary>
    /// Sharing a filter is gated the same as saving one, with no admin check.
    /// </summary>
    internal void  preShareFilter() {
        if (IsNormalUser()) {
            RawpreShareFilter();
        }
    }
    
    internal void  preLoadFilter() {
        if (IsNormalUser()) {
            RawpreLoadFilter();
        }
    }
    
    internal void  preOpenSpamFilter() {
        if (IsNormalUser()) {
            RawpreOpenSpamFilter();
        }
    }
    
    internal void  preSaveInboxFilter() {
        if (IsNormalUser()) {
            RawpreSaveInboxFilter();
        }
    }
    
    /// <summary>
    /// File deletion requires IsNormalUser, matching pgDeleteFile further down.
    /// </summary>
    internal void  preDeleteFile() {
        if (IsNormalUser()) {
            RawpreDeleteFile();
        }
    }
    
    /// <summary>
    /// Subscribe and unsubscribe both accept community users through the OR.
    /// </summary>
    internal void  preSubscribe() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreSubscribe();
        }
    }
    
    internal void  preUnsubscribe() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpreUnsubscribe();
        }
    }
    
    /// <summary>
    /// Dismissing the version message needs IsNormalUser. The companion page
    /// pgIsNewVersionAvailable below has no check at all.
    /// </summary>
    internal void  preDismissVersionMessage() {
        if (IsNormalUser()) {
            RawpreDismissVersionMessage();
        }
    }
    
    internal void  preDismissContractMessage() {
        if (IsNormalUser()) {
            RawpreDismissContractMessage();
        }
    }
    
    internal void  preStoreSearchLog() {
        if (IsNormalUser()) {
            RawpreStoreSearchLog();
        }
    }
    
    internal void  preResetSearch() {
        if (IsNormalUser()) {
            RawpreResetSearch();
        }
    }
    
    /// <summary>
    /// The forced search unlock is available to any caller IsNormalUser admits, with no admin
    /// check.
    /// </summary>
    internal void  preForceUnlockSearch() {
        if (IsNormalUser()) {
            RawpreForceUnlockSearch();
        }
    }
    
    internal void  preResetSorter() {
        if (IsNormalUser()) {
            RawpreResetSorter();
        }
    }
    
    internal void  preResetStatistics() {
        if (IsNormalUser()) {
            RawpreResetStatistics();
        }
    }
    
    /// <summary>
    /// Timesheet posting runs only past IsNormalUser.
    /// </summary>
    internal void  prePostTimesheet() {
        if (IsNormalUser()) {
            RawprePostTimesheet();
        }
    }
    
    internal void  preNewSnippet() {
        if (IsNormalUser()) {
            RawpreNewSnippet();
        }
    }
    
    internal void  preEditSnippet() {
        if (IsNormalUser()) {
            RawpreEditSnippet();
        }
    }
    
    internal void  preDeleteSnippet() {
        if (IsNormalUser()) {
            RawpreDeleteSnippet();
        }
    }
    
    /// <summary>
    /// Repository actions from here to preDeleteRepository test IsAdmin, the same check every
    /// repository page below uses.
    /// </summary>
    internal void  preNewRepository() {
        if (IsAdmin()) {
            RawpreNewRepository();
        }
    }
    
    /// <summary>
    /// The first-edit step for a repository shares the IsAdmin gate with the new, edit and delete
    /// steps beside it.
    /// </summary>
    internal void  preFirstEditRepository() {
        if (IsAdmin()) {
            RawpreFirstEditRepository();
        }
    }
    
    internal void  preEditRepository() {
        if (IsAdmin()) {
            RawpreEditRepository();
        }
    }
    
    internal void  preDeleteRepository() {
        if (IsAdmin()) {
            RawpreDeleteRepository();
        }
    }
    
    internal void  preSetMostRecentEventFirst() {
        if (IsNormalUser()) {
            RawpreSetMostRecentEventFirst();
        }
    }
    
    internal void  preSetMilestone() {
        if (IsNormalUser()) {
            RawpreSetMilestone();
        }
    }
    
    /// <summary>
    /// The bug change step is normal-user only. A refused caller's change is skipped without any
    /// denial page from here.
    /// </summary>
    internal void  preChangeBug() {
        if (IsNormalUser()) {
            RawpreChangeBug();
        }
    }
    
    internal void  preSaveWorkingSchedule() {
        if (IsNormalUser()) {
            RawpreSaveWorkingSchedule();
        }
    }
    
    internal void  preDiscardEst() {
        if (IsNormalUser()) {
            RawpreDiscardEst();
        }
    }
    
    internal void  preEditProjectPercentTime() {
        if (IsNormalUser()) {
            RawpreEditProjectPercentTime();
        }
    }
    
    internal void  preDeleteProjectPercentTime() {
        if (IsNormalUser()) {
            RawpreDeleteProjectPercentTime();
        }
    }
    
    internal void  preTestEventLog() {
        if (IsNormalUser()) {
            RawpreTestEventLog();
        }
    }
    
    /// <summary>
    /// This action goes back to the wider admin-tier check after a long run of IsNormalUser gates.
    /// </summary>
    internal void  preSetDefaultTemplate() {
        if (IsAnyKindOfAdmin()) {
            RawpreSetDefaultTemplate();
        }
    }
    
    /// <summary>
    /// The first page wrapper. Unlike the pre wrappers it has an else branch, so a refused caller
    /// is not left with nothing called.
    /// </summary>
    internal void  pgSearchHelp() {
        // The same short-circuit OR as the DocList actions: normal users are admitted without
        // IsCommunityUser being called.
        if (IsNormalUser() || IsCommunityUser()) {
            RawpgSearchHelp();
        }
        else {
            // Runs only when both checks return false, in place of RawpgSearchHelp.
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The logon page, its error variants, account creation and the license pages that follow have
    /// no condition. Their raw handlers run whatever the role checks would return.
    /// </summary>
    internal void  pgLogon() {
        {
            RawpgLogon();
        }
    }
    
    internal void  pgLogonInvalidPassword() {
        {
            RawpgLogonInvalidPassword();
        }
    }
    
    internal void  pgLogonMultipleMatches() {
        {
            RawpgLogonMultipleMatches();
        }
    }
    
    /// <summary>
    /// The alternate logon check is ungated like the logon pages around it.
    /// </summary>
    internal void  pgAlternateAppLogonCheck() {
        {
            RawpgAlternateAppLogonCheck();
        }
    }
    
    /// <summary>
    /// Account creation, and its error page next, run for any caller.
    /// </summary>
    internal void  pgCreateAccount() {
        {
            RawpgCreateAccount();
        }
    }
    
    internal void  pgCreateAccountErrors() {
        {
            RawpgCreateAccountErrors();
        }
    }
    
    /// <summary>
    /// The license editing page has no role check. The offline license page after it doesn't
    /// either.
    /// </summary>
    internal void  pgEditLicense() {
        {
            RawpgEditLicense();
        }
    }
    
    internal void  pgOfflineLicense() {
        {
            RawpgOfflineLicense();
        }
    }
    
    /// <summary>
    /// Preferences are open to normal and community users. Anyone else gets NoPermissionsPg.
    /// </summary>
    internal void  pgPrefs() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpgPrefs();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgPrefsErrors() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpgPrefsErrors();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Narrower than pgPrefsErrors just above: only IsNormalUser is tested, so a caller admitted
    /// only as a community user is sent to NoPermissionsPg here.
    /// </summary>
    internal void  pgPrefsAdminErrors() {
        if (IsNormalUser()) {
            RawpgPrefsAdminErrors();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Editing a person admits community users. pgPersonInfo next does not.
    /// </summary>
    internal void  pgEditPerson() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpgEditPerson();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Person info requires IsNormalUser. Refused callers get the denial page.
    /// </summary>
    internal void  pgPersonInfo() {
        if (IsNormalUser()) {
            RawpgPersonInfo();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The people list needs IsAdmin, the same check as pgClonePerson and pgAlaCartePeople.
    /// </summary>
    internal void  pgPeople() {
        if (IsAdmin()) {
            RawpgPeople();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgClonePerson() {
        if (IsAdmin()) {
            RawpgClonePerson();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgAlaCartePeople() {
        if (IsAdmin()) {
            RawpgAlaCartePeople();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// All four dispatcho pages, list, edit, create and delete, test IsAdmin and fall back to
    /// NoPermissionsPg.
    /// </summary>
    internal void  pgDispatcho() {
        if (IsAdmin()) {
            RawpgDispatcho();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgEditDispatcho() {
        if (IsAdmin()) {
            RawpgEditDispatcho();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgCreateDispatcho() {
        if (IsAdmin()) {
            RawpgCreateDispatcho();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgDeleteDispatcho() {
        if (IsAdmin()) {
            RawpgDeleteDispatcho();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The project pages here test IsNormalUser, but pgAdminDashboard between them tests IsAdmin.
    /// </summary>
    internal void  pgProjects() {
        if (IsNormalUser()) {
            RawpgProjects();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgEditProject() {
        if (IsNormalUser()) {
            RawpgEditProject();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The admin dashboard is IsAdmin only. A normal user who passes the checks on the project
    /// pages around it is refused here.
    /// </summary>
    internal void  pgAdminDashboard() {
        if (IsAdmin()) {
            RawpgAdminDashboard();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgDeleteProject() {
        if (IsNormalUser()) {
            RawpgDeleteProject();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgEditArea() {
        if (IsNormalUser()) {
            RawpgEditArea();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The suggestion pages, email, bug title, wiki title and tag, all require IsNormalUser.
    /// </summary>
    internal void  pgEmailSuggestions() {
        if (IsNormalUser()) {
            RawpgEmailSuggestions();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgBugTitleSuggestions() {
        if (IsNormalUser()) {
            RawpgBugTitleSuggestions();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgWikiPageTitleSuggestions() {
        if (IsNormalUser()) {
            RawpgWikiPageTitleSuggestions();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgTagSuggestions() {
        if (IsNormalUser()) {
            RawpgTagSuggestions();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgDeleteArea() {
        if (IsNormalUser()) {
            RawpgDeleteArea();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgEditFixFor() {
        if (IsNormalUser()) {
            RawpgEditFixFor();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgCantEditFixFor() {
        if (IsNormalUser()) {
            RawpgCantEditFixFor();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgCantDeleteFixFor() {
        if (IsNormalUser()) {
            RawpgCantDeleteFixFor();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgListFixFors() {
        if (IsNormalUser()) {
            RawpgListFixFors();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The search page accepts community users as well, through the OR.
    /// </summary>
    internal void  pgSearch() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpgSearch();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Discussion-group search and wiki search have no condition, unlike pgSearch above them.
    /// </summary>
    internal void  pgSearchDiscussGroup() {
        {
            RawpgSearchDiscussGroup();
        }
    }
    
    internal void  pgSearchWiki() {
        {
            RawpgSearchWiki();
        }
    }
    
    /// <summary>
    /// The entry-not-found page runs for any caller.
    /// </summary>
    internal void  pgEntryNotFound() {
        {
            RawpgEntryNotFound();
        }
    }
    
    internal void  pgFilter() {
        if (IsNormalUser()) {
            RawpgFilter();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgManageFilters() {
        if (IsNormalUser()) {
            RawpgManageFilters();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgSnippets() {
        if (IsNormalUser()) {
            RawpgSnippets();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgEditSnippet() {
        if (IsNormalUser()) {
            RawpgEditSnippet();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The updates page requires IsNormalUser and otherwise shows NoPermissionsPg.
    /// </summary>
    internal void  pgUpdates() {
        if (IsNormalUser()) {
            RawpgUpdates();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Support-contract state and the new-version check are both ungated.
    /// </summary>
    internal void  pgGetSupportContractState() {
        {
            RawpgGetSupportContractState();
        }
    }
    
    internal void  pgIsNewVersionAvailable() {
        {
            RawpgIsNewVersionAvailable();
        }
    }
    
    /// <summary>
    /// Redirecting to the support contract requires IsAdmin, unlike the ungated state page above.
    /// </summary>
    internal void  pgRedirectToSupportContract() {
        if (IsAdmin()) {
            RawpgRedirectToSupportContract();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Script download, the wiki diff test and the mail import pages below all test IsAdmin.
    /// </summary>
    internal void  pgDownloadScript() {
        if (IsAdmin()) {
            RawpgDownloadScript();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgDeleteSnippet() {
        if (IsNormalUser()) {
            RawpgDeleteSnippet();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgTestWikiDiff() {
        if (IsAdmin()) {
            RawpgTestWikiDiff();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgImportTestMail() {
        if (IsAdmin()) {
            RawpgImportTestMail();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The mbox import runs only for IsAdmin callers. Others get the denial page.
    /// </summary>
    internal void  pgImportMbox() {
        if (IsAdmin()) {
            RawpgImportMbox();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The list page admits normal and community users. pgCommunityList further down admits
    /// community users only.
    /// </summary>
    internal void  pgList() {
        if (IsNormalUser() || IsCommunityUser()) {
            RawpgList();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgComposeMassMail() {
        if (IsAdmin()) {
            RawpgComposeMassMail();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Site configuration has no condition, so its raw handler is reached by every caller.
    /// </summary>
    internal void  pgSiteConfigure() {
        {
            RawpgSiteConfigure();
        }
    }
    
    internal void  pgEditHoliday() {
        if (IsNormalUser()) {
            RawpgEditHoliday();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgDeleteHoliday() {
        if (IsNormalUser()) {
            RawpgDeleteHoliday();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgListPriorities() {
        if (IsAdmin()) {
            RawpgListPriorities();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgAlsoSentList() {
        if (IsNormalUser()) {
            RawpgAlsoSentList();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Each repository page from here to pgRepositoryFirstEdit tests IsAdmin and otherwise calls
    /// NoPermissionsPg.
    /// </summary>
    internal void  pgRepositories() {
        if (IsAdmin()) {
            RawpgRepositories();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgAlaCarteRepositoryList() {
        if (IsAdmin()) {
            RawpgAlaCarteRepositoryList();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgNewRepository() {
        if (IsAdmin()) {
            RawpgNewRepository();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgEditRepository() {
        if (IsAdmin()) {
            RawpgEditRepository();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgDeleteRepository() {
        if (IsAdmin()) {
            RawpgDeleteRepository();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgAlaCarteRepositoryFirstEdit() {
        if (IsAdmin()) {
            RawpgAlaCarteRepositoryFirstEdit();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgRepositoryFirstEdit() {
        if (IsAdmin()) {
            RawpgRepositoryFirstEdit();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Showing CVS has no condition, unlike the neighbouring repository pages, which require
    /// IsAdmin.
    /// </summary>
    internal void  pgShowCVS() {
        {
            RawpgShowCVS();
        }
    }
    
    internal void  pgAlaCarteTagReport() {
        if (IsNormalUser()) {
            RawpgAlaCarteTagReport();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgTagReport() {
        if (IsNormalUser()) {
            RawpgTagReport();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgTagHistory() {
        if (IsNormalUser()) {
            RawpgTagHistory();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// Editing a bug carries no check here, and neither do the public edit, view, form and confirm
    /// pages below.
    /// </summary>
    internal void  pgEditBug() {
        {
            RawpgEditBug();
        }
    }
    
    internal void  pgPublicEdit() {
        {
            RawpgPublicEdit();
        }
    }
    
    /// <summary>
    /// The only wrapper in this class that tests IsCommunityUser without IsNormalUser. A caller for
    /// whom only IsNormalUser is true gets NoPermissionsPg here.
    /// </summary>
    internal void  pgCommunityList() {
        if (IsCommunityUser()) {
            RawpgCommunityList();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The public view and its form run for any caller.
    /// </summary>
    internal void  pgPublicView() {
        {
            RawpgPublicView();
        }
    }
    
    internal void  pgPublicViewForm() {
        {
            RawpgPublicViewForm();
        }
    }
    
    internal void  pgPublicConfirm() {
        {
            RawpgPublicConfirm();
        }
    }
    
    internal void  pgDeleteFile() {
        if (IsNormalUser()) {
            RawpgDeleteFile();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The bug error page and bug tip page are ungated.
    /// </summary>
    internal void  pgBugError() {
        {
            RawpgBugError();
        }
    }
    
    internal void  pgBugTip() {
        {
            RawpgBugTip();
        }
    }
    
    internal void  pgInvalidDatabase() {
        {
            RawpgInvalidDatabase();
        }
    }
    
    internal void  pgInvalidSourceControl() {
        {
            RawpgInvalidSourceControl();
        }
    }
    
    /// <summary>
    /// The main menu, the old main menu and the cookie page after them all have no condition.
    /// </summary>
    internal void  pgMainMenu() {
        {
            RawpgMainMenu();
        }
    }
    
    internal void  pgOldMainMenu() {
        {
            RawpgOldMainMenu();
        }
    }
    
    internal void  pgIE6CookieBug() {
        {
            RawpgIE6CookieBug();
        }
    }
    
    /// <summary>
    /// Source-control file diff and history both require IsNormalUser.
    /// </summary>
    internal void  pgShowVSSFileDiff() {
        if (IsNormalUser()) {
            RawpgShowVSSFileDiff();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    internal void  pgShowVSSFileHist() {
        if (IsNormalUser()) {
            RawpgShowVSSFileHist();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The groups page needs IsAdmin.
    /// </summary>
    internal void  pgGroups() {
        if (IsAdmin()) {
            RawpgGroups();
        }
        else {
            NoPermissionsPg();
        }
    }
    
    /// <summary>
    /// The only page wrapper gated on IsAnyKindOfAdmin. Every other gated page tests IsAdmin,
    /// IsNormalUser or IsCommunityUser.
    /// </summary>
    internal void  pgPermissions() {
        // A caller admitted here is not necessarily admitted by IsAdmin, so pgGroups just above
        // may still refuse them.
        if (IsAnyKindOfAdmin()) {
            RawpgPermissions();
        }
        else {
            NoPermissionsPg();
        }
    }
}
}
