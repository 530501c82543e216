/*
 * Chooses and runs the page for the request's pg value after the pre phase. RunPg first asks the
 * installed apps whether pg is allowed, then matches the name exactly. Names in the first group
 * call their pg* wrapper directly, so the wrapper does any checking itself. The rest go through
 * RunPgAs, which asks HasPgAccess and runs the Raw handler or the no-permissions page. For
 * example, a community user asking for pgSettings passes the app check, takes the CommunityNormal
 * branch, and gets RawpgSettings, while an anonymous visitor gets NoPermissionsPg.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// The access levels of the defaultrunner code generator, as the [CodeGenerator] attribute
		/// of each Raw page names them.
		/// </summary>
		internal enum PgAccess { Public, Normal, CommunityNormal, AnyKindOfAdmin, Admin }

		/// <summary>
		/// Whether the current user has the access level a page asks for.
		/// </summary>
		internal bool HasPgAccess(PgAccess access)
		{
			// Each level maps to one user test. CommunityNormal is the only level that takes
			// either of two kinds of user. Admin calls IsAdmin, which is a narrower test than
			// IsAnyKindOfAdmin.
			switch (access) {
				case PgAccess.Normal: return IsNormalUser();
				case PgAccess.CommunityNormal: return IsNormalUser() || IsCommunityUser();
				case PgAccess.AnyKindOfAdmin: return IsAnyKindOfAdmin();
				case PgAccess.Admin: return IsAdmin();
				// Public reaches this branch. So would any PgAccess member that has no case here,
				// and it would let every user through, so a new level needs its own case.
				default: return true;
			}
		}

		/// <summary>
		/// Runs a Raw page when the user has its access level, as the pg* wrappers do, and shows
		/// the "no permissions" page otherwise.
		/// </summary>
		internal void RunPgAs(PgAccess access, Sub fxRawPg)
		{
			// The handler is called only when the check passes. Otherwise nothing from the handler
			// is written, only the no-permissions page.
			if (HasPgAccess(access)) {
				fxRawPg();
			}
			else {
				NoPermissionsPg();
			}
		}

		/// <summary>
		/// Renders the page named by pg, after the pre phase. A page the installed apps do not allow,
		/// an empty pg or an unknown name gets RawpgElse (the main menu).
		/// </summary>
		internal void RunPg()
		{
			// This check comes before the access check. A page the apps do not allow therefore
			// shows the main menu, even to a user with enough access, and never the no-permissions
			// page.
			if (!Apps().IsPgAllowed(pg)) {
				RawpgElse();
				return;
			}
			// The match is exact and case-sensitive. A null or empty pg, or one differing only in
			// case, falls to the default branch.
			switch (pg) {
				// Wrappers in this run are called directly, with no RunPgAs around them.
				case "pgAdminDashboard": pgAdminDashboard(); break;
				case "pgAlaCartePeople": pgAlaCartePeople(); break;
				case "pgAlaCarteRepositoryFirstEdit": pgAlaCarteRepositoryFirstEdit(); break;
				case "pgAlaCarteRepositoryList": pgAlaCarteRepositoryList(); break;
				case "pgAlaCarteTagReport": pgAlaCarteTagReport(); break;
				case "pgAlsoSentList": pgAlsoSentList(); break;
				case "pgAlternateAppLogonCheck": pgAlternateAppLogonCheck(); break;
				case "pgBugError": pgBugError(); break;
				case "pgBugTip": pgBugTip(); break;
				case "pgBugTitleSuggestions": pgBugTitleSuggestions(); break;
				case "pgCantDeleteFixFor": pgCantDeleteFixFor(); break;
				case "pgCantEditFixFor": pgCantEditFixFor(); break;
				case "pgClonePerson": pgClonePerson(); break;
				case "pgCommunityList": pgCommunityList(); break;
				case "pgComposeMassMail": pgComposeMassMail(); break;
				case "pgCreateAccount": pgCreateAccount(); break;
				case "pgCreateAccountErrors": pgCreateAccountErrors(); break;
				case "pgCreateDispatcho": pgCreateDispatcho(); break;
				case "pgDeleteArea": pgDeleteArea(); break;
				case "pgDeleteDispatcho": pgDeleteDispatcho(); break;
				case "pgDeleteFile": pgDeleteFile(); break;
				case "pgDeleteHoliday": pgDeleteHoliday(); break;
				case "pgDeleteProject": pgDeleteProject(); break;
				case "pgDeleteRepository": pgDeleteRepository(); break;
				case "pgDeleteSnippet": pgDeleteSnippet(); break;
				case "pgDispatcho": pgDispatcho(); break;
				case "pgDownloadScript": pgDownloadScript(); break;
				case "pgEditArea": pgEditArea(); break;
				case "pgEditBug": pgEditBug(); break;
				case "pgEditDispatcho": pgEditDispatcho(); break;
				case "pgEditFixFor": pgEditFixFor(); break;
				case "pgEditHoliday": pgEditHoliday(); break;
				case "pgEditLicense": pgEditLicense(); break;
				case "pgEditPerson": pgEditPerson(); break;
				case "pgEditProject": pgEditProject(); break;
				case "pgEditRepository": pgEditRepository(); break;
				case "pgEditSnippet": pgEditSnippet(); break;
				case "pgEmailSuggestions": pgEmailSuggestions(); break;
				case "pgEntryNotFound": pgEntryNotFound(); break;
				case "pgFilter": pgFilter(); break;
				case "pgGetSupportContractState": pgGetSupportContractState(); break;
				case "pgGroups": pgGroups(); break;
				case "pgIE6CookieBug": pgIE6CookieBug(); break;
				case "pgImportMbox": pgImportMbox(); break;
				case "pgImportTestMail": pgImportTestMail(); break;
				case "pgInvalidDatabase": pgInvalidDatabase(); break;
				case "pgInvalidSourceControl": pgInvalidSourceControl(); break;
				case "pgIsNewVersionAvailable": pgIsNewVersionAvailable(); break;
				case "pgList": pgList(); break;
				case "pgListFixFors": pgListFixFors(); break;
				case "pgListPriorities": pgListPriorities(); break;
				case "pgLogon": pgLogon(); break;
				case "pgLogonInvalidPassword": pgLogonInvalidPassword(); break;
				case "pgLogonMultipleMatches": pgLogonMultipleMatches(); break;
				case "pgMainMenu": pgMainMenu(); break;
				case "pgManageFilters": pgManageFilters(); break;
				case "pgNewRepository": pgNewRepository(); break;
				case "pgOfflineLicense": pgOfflineLicense(); break;
				case "pgOldMainMenu": pgOldMainMenu(); break;
				case "pgPeople": pgPeople(); break;
				case "pgPermissions": pgPermissions(); break;
				case "pgPersonInfo": pgPersonInfo(); break;
				case "pgPrefs": pgPrefs(); break;
				case "pgPrefsAdminErrors": pgPrefsAdminErrors(); break;
				case "pgPrefsErrors": pgPrefsErrors(); break;
				case "pgProjects": pgProjects(); break;
				case "pgPublicConfirm": pgPublicConfirm(); break;
				case "pgPublicEdit": pgPublicEdit(); break;
				case "pgPublicView": pgPublicView(); break;
				case "pgPublicViewForm": pgPublicViewForm(); break;
				case "pgRedirectToSupportContract": pgRedirectToSupportContract(); break;
				case "pgRepositories": pgRepositories(); break;
				case "pgRepositoryFirstEdit": pgRepositoryFirstEdit(); break;
				case "pgSearch": pgSearch(); break;
				case "pgSearchDiscussGroup": pgSearchDiscussGroup(); break;
				case "pgSearchHelp": pgSearchHelp(); break;
				case "pgSearchWiki": pgSearchWiki(); break;
				case "pgShowCVS": pgShowCVS(); break;
				case "pgShowVSSFileDiff": pgShowVSSFileDiff(); break;
				case "pgShowVSSFileHist": pgShowVSSFileHist(); break;
				case "pgSiteConfigure": pgSiteConfigure(); break;
				case "pgSnippets": pgSnippets(); break;
				case "pgTagHistory": pgTagHistory(); break;
				case "pgTagReport": pgTagReport(); break;
				case "pgTagSuggestions": pgTagSuggestions(); break;
				case "pgTestWikiDiff": pgTestWikiDiff(); break;
				case "pgUpdates": pgUpdates(); break;
				case "pgWikiPageTitleSuggestions": pgWikiPageTitleSuggestions(); break;
				// From here on each Raw handler runs at the level given beside it. Changing that
				// argument changes who can see the page.
				case "pgAdmin": RunPgAs(PgAccess.CommunityNormal, RawpgAdmin); break;
				case "pgAlaCarteBugTimesheet": RunPgAs(PgAccess.Normal, RawpgAlaCarteBugTimesheet); break;
				case "pgAlaCarteElapsedTime": RunPgAs(PgAccess.Normal, RawpgAlaCarteElapsedTime); break;
				case "pgAlaCarteInboundLinks": RunPgAs(PgAccess.Public, RawpgAlaCarteInboundLinks); break;
				case "pgAlaCarteIsFavorite": RunPgAs(PgAccess.Public, RawpgAlaCarteIsFavorite); break;
				case "pgAlaCartePopupContent": RunPgAs(PgAccess.CommunityNormal, RawpgAlaCartePopupContent); break;
				case "pgAlaCarteWikiUpload": RunPgAs(PgAccess.Public, RawpgAlaCarteWikiUpload); break;
				case "pgAlaCarteWorkingOnMenu": RunPgAs(PgAccess.Normal, RawpgAlaCarteWorkingOnMenu); break;
				case "pgBlank": RunPgAs(PgAccess.Public, RawpgBlank); break;
				case "pgBugPluginUI": RunPgAs(PgAccess.Public, RawpgBugPluginUI); break;
				case "pgBugTimesheet": RunPgAs(PgAccess.Normal, RawpgBugTimesheet); break;
				case "pgCanWorkOn": RunPgAs(PgAccess.Normal, RawpgCanWorkOn); break;
				case "pgCopyTemplate": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgCopyTemplate); break;
				case "pgDeleteProjectPercentTime": RunPgAs(PgAccess.Normal, RawpgDeleteProjectPercentTime); break;
				case "pgDeleteTemplate": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgDeleteTemplate); break;
				case "pgDeleteWikiPage": RunPgAs(PgAccess.Public, RawpgDeleteWikiPage); break;
				case "pgEditProjectPercentTime": RunPgAs(PgAccess.Normal, RawpgEditProjectPercentTime); break;
				case "pgEditTemplate": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgEditTemplate); break;
				case "pgEstimate": RunPgAs(PgAccess.Normal, RawpgEstimate); break;
				case "pgEstimateBreakdown": RunPgAs(PgAccess.Normal, RawpgEstimateBreakdown); break;
				case "pgExtras": RunPgAs(PgAccess.Public, RawpgExtras); break;
				case "pgFavoritesPopup": RunPgAs(PgAccess.CommunityNormal, RawpgFavoritesPopup); break;
				case "pgForgotPassword": RunPgAs(PgAccess.Public, RawpgForgotPassword); break;
				case "pgGetPersonID": RunPgAs(PgAccess.Public, RawpgGetPersonID); break;
				case "pgGetPersonIDNormalUser": RunPgAs(PgAccess.Public, RawpgGetPersonIDNormalUser); break;
				case "pgGetPluginID": RunPgAs(PgAccess.Public, RawpgGetPluginID); break;
				case "pgGraphVars": RunPgAs(PgAccess.Normal, RawpgGraphVars); break;
				case "pgLDAPForgotPassword": RunPgAs(PgAccess.Public, RawpgLDAPForgotPassword); break;
				case "pgListTemplates": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgListTemplates); break;
				case "pgMiniReport": RunPgAs(PgAccess.Normal, RawpgMiniReport); break;
				case "pgMyCase": RunPgAs(PgAccess.Normal, RawpgMyCase); break;
				case "pgProjectPercentTimes": RunPgAs(PgAccess.Normal, RawpgProjectPercentTimes); break;
				// Two pg names lead to the same handler at the same level.
				case "pgResetPassword": RunPgAs(PgAccess.Public, RawpgResetPassword_pgDemandPass); break;
				// This second name for RawpgResetPassword_pgDemandPass must be kept at the same
				// level as pgResetPassword, or one name would admit users the other refuses.
				case "pgDemandPass": RunPgAs(PgAccess.Public, RawpgResetPassword_pgDemandPass); break;
				case "pgSetMilestoneDialogAlaCarte": RunPgAs(PgAccess.Normal, RawpgSetMilestoneDialogAlaCarte); break;
				case "pgSettings": RunPgAs(PgAccess.CommunityNormal, RawpgSettings); break;
				case "pgSpeedyEntry": RunPgAs(PgAccess.Normal, RawpgSpeedyEntry); break;
				case "pgTextToImage": RunPgAs(PgAccess.Public, RawpgTextToImage); break;
				case "pgWikiAttachmentList": RunPgAs(PgAccess.Public, RawpgWikiAttachmentList); break;
				case "pgWikiPageList": RunPgAs(PgAccess.Public, RawpgWikiPageList); break;
				case "pgWorkOnThisLink": RunPgAs(PgAccess.Normal, RawpgWorkOnThisLink); break;
				case "pgWorkingOnAlaCarte": RunPgAs(PgAccess.Normal, RawpgWorkingOnAlaCarte); break;
				case "pgWorkingOnMenu": RunPgAs(PgAccess.Normal, RawpgWorkingOnMenu); break;
				// Pages with a Raw handler and no pg* wrapper, at their handler's access level.
				case "pgPlugins": RunPgAs(PgAccess.Admin, RawpgPlugins); break;
				// The plugin pages are Public, while configuring plugins needs Admin.
				case "pgPlugin": RunPgAs(PgAccess.Public, RawpgPlugin); break;
				case "pgPluginRaw": RunPgAs(PgAccess.Public, RawpgPluginRaw); break;
				case "pgPluginBinary": RunPgAs(PgAccess.Public, RawpgPluginBinary); break;
				case "pgPluginStatic": RunPgAs(PgAccess.Public, RawpgPluginStatic); break;
				case "pgPluginConfig": RunPgAs(PgAccess.Admin, RawpgPluginConfig); break;
				// Only IsAdmin passes here. IsAnyKindOfAdmin alone is not enough.
				case "pgSQL": RunPgAs(PgAccess.Admin, RawpgSQL); break;
				case "pgAlaCarteErrorOnly": RunPgAs(PgAccess.Public, RawpgAlaCarteErrorOnly); break;
				case "pgLoadParent": RunPgAs(PgAccess.Public, RawpgLoadParent); break;
				case "pgWiki": RunPgAs(PgAccess.Public, RawpgWiki); break;
				case "pgWikiDiff": RunPgAs(PgAccess.Public, RawpgWikiDiff); break;
				case "pgAlaCarteSaveWikiPage": RunPgAs(PgAccess.Public, RawpgAlaCarteSaveWikiPage); break;
				case "pgTemplateDiff": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgTemplateDiff); break;
				case "pgListWikis": RunPgAs(PgAccess.CommunityNormal, RawpgListWikis); break;
				case "pgEditWiki": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgEditWiki); break;
				case "pgDeleteWiki": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgDeleteWiki); break;
				case "pgUndeleteWikis": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgUndeleteWikis); break;
				case "pgDiscussGroups": RunPgAs(PgAccess.Public, RawpgDiscussGroups); break;
				case "pgDiscussTopics": RunPgAs(PgAccess.Public, RawpgDiscussTopics); break;
				case "pgDiscussArchive": RunPgAs(PgAccess.Public, RawpgDiscussArchive); break;
				case "pgDiscussThread": RunPgAs(PgAccess.Public, RawpgDiscussThread); break;
				// Public only lets the request reach DiscussPost. That method still refuses a
				// group that is missing or cannot be written to.
				case "pgDiscussPost": RunPgAs(PgAccess.Public, RawpgDiscussPost); break;
				// The e-mail reply form is Public as well and depends on its pre step for any
				// further checks.
				case "pgComposeEmailReply": RunPgAs(PgAccess.Public, RawpgComposeEmailReply); break;
				// Admin pages of the discussion area need AnyKindOfAdmin, unlike the Public
				// reading pages above.
				case "pgAlaCarteDiscussTopic": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgAlaCarteDiscussTopic); break;
				case "pgDiscussGroup": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgDiscussGroup); break;
				case "pgDiscussCustomize": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgDiscussCustomize); break;
				case "pgDeleteDiscussGroup": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgDeleteDiscussGroup); break;
				case "pgAbout": RunPgAs(PgAccess.Public, RawpgAbout); break;
				case "pgHelp": RunPgAs(PgAccess.Public, RawpgHelp); break;
				case "pgRss": RunPgAs(PgAccess.Public, RawpgRss); break;
				case "pgDownload": RunPgAs(PgAccess.Public, RawpgDownload); break;
				case "pgFavorites": RunPgAs(PgAccess.CommunityNormal, RawpgFavorites); break;
				case "pgWorkingSchedule": RunPgAs(PgAccess.Normal, RawpgWorkingSchedule); break;
				case "pgEditInterval": RunPgAs(PgAccess.Normal, RawpgEditInterval); break;
				case "pgTimesheet": RunPgAs(PgAccess.Normal, RawpgTimesheet); break;
				case "pgDeleteInterval": RunPgAs(PgAccess.Normal, RawpgDeleteInterval); break;
				case "pgListReleaseNotes": RunPgAs(PgAccess.Normal, RawpgListReleaseNotes); break;
				case "pgEditReleaseNotes": RunPgAs(PgAccess.Normal, RawpgEditReleaseNotes); break;
				case "pgAlaCarteReleaseNote": RunPgAs(PgAccess.Normal, RawpgAlaCarteReleaseNote); break;
				case "pgViewEvent": RunPgAs(PgAccess.Public, RawpgViewEvent); break;
				case "pgBugFieldsNoCheck": RunPgAs(PgAccess.Public, RawpgBugFieldsNoCheck); break;
				case "pgNotifications": RunPgAs(PgAccess.Admin, RawpgNotifications); break;
				case "pgForceDatabaseCheck": RunPgAs(PgAccess.Admin, RawpgForceDatabaseCheck); break;
				case "pgResetSearch": RunPgAs(PgAccess.Normal, RawpgResetSearch); break;
				case "pgForceUnlockSearch": RunPgAs(PgAccess.Normal, RawpgForceUnlockSearch); break;
				case "pgResetSorter": RunPgAs(PgAccess.Normal, RawpgResetSorter); break;
				case "pgSetupPasswords": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgSetupPasswords); break;
				case "pgSetupLDAP": RunPgAs(PgAccess.AnyKindOfAdmin, RawpgSetupLDAP); break;
				// An unknown name gets the same main menu as a page the apps do not allow.
				default: RawpgElse(); break;
			}
		}
	}
}
