/*
 * Edits the access-control levels that persons and permission groups hold on a project, wiki or
 * discussion group, and resolves old Group-section admin rows for site admins. Requests come in
 * two steps: HandlePre checks rights and applies a posted action (set one level, or backfill one
 * or all group admins). It stores in shared globals which row was edited and which built-in groups
 * changed, then redirects unless the request is à la carte. HandlePg renders the requested view: a
 * dialog, the backfill table, or table XML, and it reads those globals to re-send only the tables
 * that changed. A row, radio group or select option names its person or group as a prefix plus the
 * numeric id, which IxEntityFromMulti parses back into an id.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using ObdaLor.Core;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.UI.Dialog;
using ObdaLor.DrataRa.UI.EditableTable;
using Wasabi.Runtime;
using Strings = Wasabi.Runtime.Strings;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa.UI
{
	using Exception = System.Exception;

	// Connect the permission fields from the backend with our permission "tables" in the GUI.
	internal class PermissionEditor
	{
		/// <summary>
		/// These are the values of the "pre" and "pg" fields in the forms and URLs built here, and
		/// PRE is also what ActionToken and ProtectedURLPre are computed from.
		/// </summary>
		public const string PRE = "preEditPermissions";
		public const string PG = "pgPermissions";
		/// <summary>
		/// HandlePre branches on the value of this field, and a value it does not list changes
		/// nothing.
		/// </summary>
		public const string KEY_ACTION = "sAction";
		public const string ACTION_SET_PERMISSION = "SetPermission";

		// Actions that resolve old group admins:
		public const string ACTION_BACKFILL_GROUP_ADMIN = "BackfillGroupAdmin";
		public const string ACTION_BACKFILL_ALL_GROUP_ADMIN = "BackfillAllGroupAdmin";

		// Views the user sees:
		public const string KEY_VIEW = "sView";
		public const string VIEW_ADD_MEMBER = "AddMember";
		public const string VIEW_REMOVE_MEMBER = "RemoveMember";
		public const string VIEW_PERMISSIONS_TABLE_PUBLIC = "PermissionsTablePublic";
		public const string VIEW_PERMISSIONS_TABLE = "PermissionsTable";
		public const string VIEW_GROUP_ADMIN_BACKFILL = "GroupAdminBackfill";
		public const string VIEW_CONFIRM_BACKFILL_ALL = "ConfirmBackfillAll";

		// Used to identify table rows for persons and groups across postbacks:
		public const string PERSON_PREFIX = "Person";
		/// <summary>
		/// With these prefixes a person and a group can share one field, for example "Person12" or
		/// "Group-5". Group ids can be zero or negative, so the text after the prefix must be
		/// parsed as a signed number.
		/// </summary>
		public const string PERMISSION_GROUP_PREFIX = "Group";

		// Permission levels and built-in permission groups:
		private const int aclNone = 0;
		private const int aclRead = 1;
		private const int aclWrite = 2;
		private const int aclAdmin = 3;
		/// <summary>
		/// Site administrators have group id 0, which SetSinglePermission treats as "not a group",
		/// so that row can't be changed here. The three all-users groups are negative, and
		/// NameFromMulti only loads positive ids from storage.
		/// </summary>
		private const int ixPermissionGroupSiteAdministrators = 0;
		private const int ixPermissionGroupAllNormalUsers = -1;
		private const int ixPermissionGroupAllCommunityUsers = -5;
		private const int ixPermissionGroupAllAnonymousUsers = -10;


		/// <summary>
		/// Reads every input first, then runs at most one action, then redirects in a normal
		/// request. The order matters because HandlePg reads the globals set here in the same
		/// request.
		/// </summary>
		internal static void HandlePre()
		{
			ACLSection aclSect = ACLSection.Project;
			int ixSection = 0;
			string sixPersonOrGroup = null;
			int iPermission = 0;
			int ixPerson = 0;
			bool fUpgrade = false;
			Function<int, int> fxnGetPermission = null;
			int iPermGroupAllNormalUsersOld = 0;
			int iPermGroupAllCommunityUsersOld = 0;
			int iPermGroupAllAnonymousUsersOld = 0;

			// The posted integer is cast with no range check, so an unknown section can arrive
			// here. The later IsSectionAdmin and CanSet checks decide what happens to it.
			aclSect = ACLRequest("aclSect");
			ixSection = __Global.__Current.IntRequest("ixSection");
			sixPersonOrGroup = __Global.__Current.Request["sixPersonOrGroup"];
			iPermission = __Global.__Current.IntRequest("iPermission");
			ixPerson = __Global.__Current.IntRequest("ixPerson");
			fUpgrade = __Global.__Current.BoolRequest("fUpgrade");

			// Cancel skips every action but still reaches the redirect below, so the user returns
			// to the page they came from.
			if (__Global.__Current.Request["OK"] != __Global.__Current.FB_CANCEL)
			{
				string sAction = null;
				sAction = __Global.__Current.Request[KEY_ACTION];
				if (sAction == ACTION_BACKFILL_GROUP_ADMIN)
				{
					// The backfill actions need a site admin. The early return also skips the
					// redirect, so a refused request gets no response from this method.
					if (!__Global.__Current.IsAdmin()) return;
					BackfillGroupAdmin(ixPerson, fUpgrade);
				}
				else if (sAction == ACTION_BACKFILL_ALL_GROUP_ADMIN)
				{
					if (!__Global.__Current.IsAdmin()) return;
					BackfillAllGroupAdmin(fUpgrade);
				}
				else if (sAction == ACTION_SET_PERMISSION)
				{
					// Only an admin of this section may set levels here. SetSinglePermission then
					// checks the per-row limits for non-site-admins again.
					if (!__Global.__Current.IsSectionAdmin(aclSect, ixSection, __Global.__Current.GetPersonID())) return;

					// The closure reads one group's current level on this section. It is called
					// before and after the change so the page can tell which built-in group tables
					// need refreshing.
					fxnGetPermission = delegate(int ixGroup) {
						int iPermissionGroup = 0;
						iPermissionGroup = __Global.__Current.GetPermissionManager().QueryForGroup(aclSect, ixSection, ixGroup);
						return iPermissionGroup;
				};
					// The ids -1, -5 and -10 are the values of the three all-users group
					// constants. For example, removing All Normal Users takes its level from 2 to
					// 0, so g_fPermAllNormalChanged becomes true.
					iPermGroupAllNormalUsersOld = fxnGetPermission(-1);
					iPermGroupAllCommunityUsersOld = fxnGetPermission(-5);
					iPermGroupAllAnonymousUsersOld = fxnGetPermission(-10);
					SetSinglePermission(aclSect, ixSection, sixPersonOrGroup, iPermission);
					// AjaxResponseTables reads these globals later in the same request to mark the
					// edited row and to decide which extra tables to send.
					__Global.__Current.g_sixPersonOrGroupEdited = sixPersonOrGroup;
					__Global.__Current.g_fPermAllNormalChanged = !(iPermGroupAllNormalUsersOld == fxnGetPermission(-1));
					__Global.__Current.g_fPermAllCommunityChanged = !(iPermGroupAllCommunityUsersOld == fxnGetPermission(-5));
					__Global.__Current.g_fPermAllPublicChanged = !(iPermGroupAllAnonymousUsersOld == fxnGetPermission(-10));
				}
			} // if (Request("OK") != FB_CANCEL)

			// In an à la carte request no redirect happens, so HandlePg goes on to write the table
			// XML. Otherwise a backfill returns to the backfill list and SetPermission returns to
			// the section's edit page.
			if (!__Global.__Current.fAlaCarte)
			{
				string sAction = null;
				sAction = __Global.__Current.Request[KEY_ACTION];
				if (sAction == ACTION_BACKFILL_GROUP_ADMIN || sAction == ACTION_BACKFILL_ALL_GROUP_ADMIN)
					__Global.__Current.Response.Redirect(ViewBackfillUrl());
				else if (sAction == ACTION_SET_PERMISSION) 
					__Global.__Current.Response.Redirect(PageNextFromSection(aclSect, ixSection));
			}
		}

		/// <summary>
		/// Picks one view from sView, and each view has its own rights check. Any unmatched view
		/// falls through to the normal or community table for the section.
		/// </summary>
		internal static void HandlePg()
		{
			ACLSection aclSect = ACLSection.Project;
			int ixSection = 0;
			bool fCommunity = false;
			string sixPersonOrGroup = null;
			bool fUpgrade = false;
			bool fSectionAdmin = false;
			string sView = null;

			aclSect = ACLRequest("aclSect");
			ixSection = __Global.__Current.IntRequest("ixSection");
			fCommunity = __Global.__Current.BoolRequest("fCommunity");
			sixPersonOrGroup = __Global.__Current.Request["sixPersonOrGroup"];
			fUpgrade = __Global.__Current.BoolRequest("fUpgrade");
			// This is worked out once up front because all four section views below return early
			// for users who aren't section admins.
			fSectionAdmin = __Global.__Current.IsSectionAdmin(aclSect, ixSection, __Global.__Current.GetPersonID());

			sView = __Global.__Current.Request[KEY_VIEW];
			// The two backfill views are tested before the section check because their URLs carry
			// no aclSect.
			if (sView == VIEW_GROUP_ADMIN_BACKFILL)
			{
				if (!__Global.__Current.IsAdmin()) return;
				RenderAdminBackfill();
			}
			else if (sView == VIEW_CONFIRM_BACKFILL_ALL)
			{
				if (!__Global.__Current.IsAdmin()) return;
				RenderConfirmBackfillAll(fUpgrade);
			}
			else if (aclSect != ACLSection.Project && aclSect != ACLSection.Wiki && aclSect != ACLSection.DiscussGroup)
			{
				// The other views are of a section's permissions: a link without one is a bad link.
				__Global.__Current.BugError(__Global.__Current.FB_INVALID_URL);
			}
			else if (sView == VIEW_ADD_MEMBER)
			{
				if (!fSectionAdmin) return;
				// The add-member dialog has no {…} placeholders, so an empty data table is enough.
				DialogInForm(DialogAddMember(false, aclSect, ixSection, fCommunity), new Hashtable());
			}
			else if (sView == VIEW_REMOVE_MEMBER)
			{
				if (!fSectionAdmin) return;
				// DialogData fills the {sixPersonOrGroup} and {sName} placeholders of the remove
				// dialog. NameFromMulti throws for an id that names neither a person nor a known
				// group.
				DialogInForm(DialogConfirmRemoveMember("", false, aclSect, ixSection, fCommunity), DialogData(sixPersonOrGroup, NameFromMulti(sixPersonOrGroup)));
			}
			else if (sView == VIEW_PERMISSIONS_TABLE_PUBLIC)
			{
				if (!fSectionAdmin) return;
				// The public table ignores fCommunity, so it is asked for with fCommunity false
				// and fAnonymous true.
				AjaxResponseTables(aclSect, ixSection, false, true);
			}
			else
			{
				if (!fSectionAdmin) return;
				AjaxResponseTables(aclSect, ixSection, fCommunity, false);
			}
		}

		/// <summary>
		/// Wraps the dialog in a POST form so that its hidden fields and OK/Cancel buttons submit
		/// back to HandlePre.
		/// </summary>
		private static void DialogInForm(CDialog dlg, Hashtable data) {
	__Global.__Current.Response.Write(@"
		<form method=""POST"" action=""default.asp"">
		");
	__Global.__Current.Response.Write(CDialogTemplate.RenderDialogHtml(dlg, data));
	__Global.__Current.Response.Write(@"
		</form>
		");
}
		/// <summary>
		/// Writes the XML of the requested table with the edited row marked. It then adds one named
		/// element for each all-users table whose group level changed in HandlePre. The element
		/// names PermissionsTableNormal, Community and Public are the ones refreshPermissionsTables
		/// looks for. For example, editing the Normal table's All Normal Users row resends the
		/// Normal table a second time under its own name.
		/// </summary>
		private static void AjaxResponseTables(ACLSection aclSect, int ixSection, bool fCommunity, bool fAnonymous) {
			Sub<bool, string, bool, bool, int> fxnXML = null;
			__Global.__Current.AlaCarteStart();
			__Global.__Current.Response.Write(PermissionsTableForType(aclSect, ixSection, fCommunity, fAnonymous).RenderXml(__Global.__Current.g_sixPersonOrGroupEdited));
			fxnXML = delegate(bool fChanged, string sTableExt, bool fCommunityTable, bool fPublicTable, int ixGroup) {
			if (fChanged) __Global.__Current.XMLElement(VIEW_PERMISSIONS_TABLE + sTableExt, PermissionsTableForType(aclSect, ixSection, fCommunityTable, fPublicTable).RenderXml(GetSIxPermissionGroup(ixGroup)));
		};
			fxnXML(__Global.__Current.g_fPermAllNormalChanged, "Normal", false, false, -1);
			fxnXML(__Global.__Current.g_fPermAllCommunityChanged, "Community", true, false, -5);
			fxnXML(__Global.__Current.g_fPermAllPublicChanged, "Public", false, true, -10);
			__Global.__Current.AlaCarteStop();
		}

		// Handle all of the permission requests in the posted form.
		internal static void SetAllPermissionsFromForm(ACLSection aclSect, int ixSection) {
			string sIxEntity = null;
			IEnumerator en = default(IEnumerator);
			string sixPersonOrGroup = null;
			en = __Global.__Current.Request.Form.AllKeys.GetEnumerator();
			while (en.MoveNext()) {
				sIxEntity = (string)en.Current;
				if (sIxEntity.StartsWith("iPermission")) {
					sixPersonOrGroup = sIxEntity.Remove(0, Strings.Len("iPermission"));
					SetSinglePermission(aclSect, ixSection, sixPersonOrGroup, __Global.__Current.IntRequest(sIxEntity));
				}
			} // while
		}

		/// <summary>
		/// A person id is tried first and a group id second. "Group0" gives group 0 and falls
		/// through both branches, so the site administrators row is never written. The CanSet
		/// checks are done again for each row, so a form can't skip them.
		/// </summary>
		private static void SetSinglePermission(ACLSection aclSect, int ixSection, string sixPersonOrGroup, int iPermission) {
		int ixPerson = 0;
		int ixPermissionGroup = 0;

			ixPerson = IxPersonFromMulti(sixPersonOrGroup);
			ixPermissionGroup = IxPermissionGroupFromMulti(sixPersonOrGroup);
			if (ixPerson > 0) {
			if (CanSetPermissionForPerson(aclSect, ixPerson, ixSection, iPermission)) __Global.__Current.GetPermissionManager().SetPermissionForPerson(aclSect, ixPerson, ixSection, iPermission);
		} else if (ixPermissionGroup != 0) {
			if (CanSetPermissionForGroup(aclSect, ixPermissionGroup, ixSection, iPermission)) __Global.__Current.GetPermissionManager().SetPermissionForGroup(aclSect, ixPermissionGroup, ixSection, iPermission);
		}
	}

		/// <summary>
		/// A site admin may set anything. Any other section admin may only set levels below admin,
		/// only for people they can see, and only when that person's direct level (not a level
		/// inherited from a group) is also below admin. For example, granting 2 over a current 1 is
		/// allowed, but granting 3, or editing someone who is directly 3, is refused.
		/// </summary>
		private static bool CanSetPermissionForPerson(ACLSection aclSect, int ixPerson, int ixSection, int iPermission) {
	int iPermissionCurrent = 0;
	bool fRet = false;

	if (!__Global.__Current.IsSectionAdmin(aclSect, ixSection, __Global.__Current.GetPersonID())) {
		fRet = false;
	} else if (__Global.__Current.IsAdmin()) {
		fRet = true;
	} else {
		iPermissionCurrent = __Global.__Current.GetPermissionManager().QueryForPersonDirectOnly(aclSect, ixSection, ixPerson);
		fRet = __Global.__Current.GetMe().CanSee(ixPerson) && iPermission < aclAdmin && iPermissionCurrent < aclAdmin;
	}
	return fRet;
}
		/// <summary>
		/// Works like the person check, but the current level is the group's level on the section,
		/// and visibility is checked per group.
		/// </summary>
		private static bool CanSetPermissionForGroup(ACLSection aclSect, int ixPermissionGroup, int ixSection, int iPermission) {
	int iPermissionCurrent = 0;
	CPermissionGroup grp = null;
	bool fCanSeeGroup = false;
	bool fRet = false;

	if (!__Global.__Current.IsSectionAdmin(aclSect, ixSection, __Global.__Current.GetPersonID())) {
		fRet = false;
	} else if (__Global.__Current.IsAdmin()) {
		fRet = true;
	} else {
		iPermissionCurrent = __Global.__Current.GetPermissionManager().QueryForGroup(aclSect, ixSection, ixPermissionGroup);
		grp = new CPermissionGroup(null, null);
		// This expands to: all normal users can see each other, or the group is All Community
		// Users or All Anonymous Users, or the group loads and the current person is a member of
		// it.
		fCanSeeGroup = !(!CPermissionManager.AllNormalUsersCanSeeAllNormalUsers() && ixPermissionGroup != ixPermissionGroupAllCommunityUsers 
			&& ixPermissionGroup != ixPermissionGroupAllAnonymousUsers) || (grp.Load(ixPermissionGroup) && grp.PersonIsInGroup(__Global.__Current.GetPersonID()));
		fRet = fCanSeeGroup && iPermission < aclAdmin && iPermissionCurrent < aclAdmin;
	}
	return fRet;
}
		/// <summary>
		/// Returns a display name for a row id, trying persons first. Built-in negative groups use
		/// fixed labels, and positive groups are loaded from storage. Anything else, such as
		/// "Group0" or an unknown positive group, throws ArgumentException.
		/// </summary>
		private static string NameFromMulti(string sixPersonOrGroup) {
	int ixPerson = 0;
	int ixPermissionGroup = 0;
	CPermissionGroup grp = null;
	string sName = null;
	bool fFound = false;

	ixPerson = IxPersonFromMulti(sixPersonOrGroup);
	ixPermissionGroup = IxPermissionGroupFromMulti(sixPersonOrGroup);
	if (CPerson.GetPerson(ixPerson) != null) {
		sName = CPerson.GetPerson(ixPerson).sFullName;
	} else {
		if (ixPermissionGroup < 0) {
			switch (ixPermissionGroup) { 
				case ixPermissionGroupAllNormalUsers:
					sName = __Global.__Current.FB_ALL_NORMAL_USERS;
					fFound = true;
					break;
				case ixPermissionGroupAllCommunityUsers:
					sName = __Global.__Current.FB_ALL_COMMUNITY_USERS;
					fFound = true;
					break;
				case ixPermissionGroupAllAnonymousUsers:
					sName = __Global.__Current.FB_ANONYMOUS_USERS;
					fFound = true;
					break;
			} // switch
		}
		if (ixPermissionGroup > 0) {
			grp = new CPermissionGroup(null, null);
			if (grp.Load(ixPermissionGroup)) {
				sName = grp.sName;
				fFound = true;
			}
		}
		if (!fFound) {
			throw new ArgumentException("Bad sixPersonOrGroup.");
		}
	}
	return sName;
}
		// Handle initial permissions from the request for a type (e.g. Project, Wiki).
		// The form may want customized permissions when cloning, or empty for inheriting
		// all Sections "by default."
		internal static void SetInitialPermissionsFromRequest(ACLSection aclSect, int ixSectionTarget) {
			int nCloneOption = 0;

			if (!__Global.__Current.IsAdmin()) return;

			nCloneOption = __Global.__Current.IntRequest("nCloneOption");

			switch (nCloneOption)
			{
				case 0:
					// Explicitly clone nothing, and everyone will inherit.
					return;
				case -1:
					// Allow all users to directly post.
					__Global.__Current.GetPermissionManager().SetPermissionForGroup(aclSect, ixPermissionGroupAllNormalUsers, ixSectionTarget, aclWrite);
					return;
				default:
					// Clone one project, wiki, or discuss group permissions to another ixSection.
					__Global.__Current.GetPermissionManager().ClonePermissionsForSection(aclSect, nCloneOption, ixSectionTarget);
					return;
			} // switch
		} // SUB SetInitialPermissionsFromRequest


		// Clone Permissions UI:
		internal static void CloneUI(ACLSection aclSect) {
	ArrayList listsVal = null;
	int nCloneDefault = 0;
	ArrayList listsHelp = null;
	CProject[] rgproj = null;
	CSelectQuery sqSections = null;
	CWiki[] rgwiki = null;
	CDiscussGroup dgr = null;

	listsVal = new ArrayList();
	listsVal.Add(Conversion.CStr(0));
	listsVal.Add(Conversion.CStr(ixPermissionGroupAllNormalUsers));

	listsHelp = new ArrayList();

	switch (aclSect) {
		case ACLSection.Project:

			listsHelp.Add(__Global.__Current.FB_SITE_ADMINS_CAN_MANAGE_CASES);
			listsHelp.Add(__Global.__Current.FB_ALL_USERS_CAN_MANAGE_CASES);

			rgproj = new CProjectQuery().ListUnsafe();
			listsVal.AddRange(Arrays.MapCProjectToString(rgproj, delegate(CProject proj) { return Conversion.CStr(proj.ixProject); }));
			listsHelp.AddRange(Arrays.MapCProjectToString(rgproj, delegate(CProject proj) { return Strings.FormatString(__Global.__Current.FB_CLONE_PROJECT, proj.sProject); }));

			// Counts projects where All Normal Users has write. If there is at least one, the
			// default becomes -1, "all users can manage cases"; if there are none, it is 0.
			sqSections = __Global.__Current.GetPermissionManager().GetSectionsForGroupQuery(ACLSection.Project, ixPermissionGroupAllNormalUsers, aclWrite);
			sqSections.AddSelect("COUNT(*)");
			nCloneDefault = sqSections.GetCommand().ExecuteScalarInt32(0) != 0 ? ixPermissionGroupAllNormalUsers : 0;
			break;

		case ACLSection.Wiki:
			listsHelp.Add(__Global.__Current.FB_SITE_ADMINS_CAN_EDIT_PAGES);
			listsHelp.Add(__Global.__Current.FB_ALL_USERS_CAN_EDIT_PAGES);
			rgwiki = new CWikiQuery().ListUnsafe();
			listsVal.AddRange(Arrays.MapCWikiToString(rgwiki, delegate(CWiki wiki) { return Conversion.CStr(wiki.ixWiki); }));
			listsHelp.AddRange(Arrays.MapCWikiToString(rgwiki, delegate(CWiki wiki) { return Strings.FormatString(__Global.__Current.FB_CLONE_WIKI, wiki.sWiki); }));
			nCloneDefault = ixPermissionGroupAllNormalUsers;
			break;

		case ACLSection.DiscussGroup:
			listsHelp.Add(__Global.__Current.FB_SITE_ADMINS_CAN_POST);
			listsHelp.Add(__Global.__Current.FB_ALL_USERS_CAN_POST);
			dgr = new CDiscussGroup();
			dgr.ListActive();
			while (dgr.GetNext()) {
				listsVal.Add(Conversion.CStr(dgr.ixDiscussGroup));
				listsHelp.Add(Strings.FormatString(__Global.__Current.FB_CLONE_DISCUSS_GROUP, dgr.sFullName));
			} // while
			nCloneDefault = ixPermissionGroupAllNormalUsers;
			break;

		default:
			break;
	}  // switch

	if (Strings.Len(__Global.__Current.Request["nCloneOption"]) != 0) {
			nCloneDefault = __Global.__Current.IntRequest("nCloneOption");
	}
	__Global.__Current.Response.Write(Forms.SelectInput("nCloneOption", Arrays.ArrayFromICollectionString(listsHelp) , Conversion.CStr(nCloneDefault), Arrays.ArrayFromICollectionString(listsVal)));
	__Global.__Current.DlgInstructions(Strings.FormatString(__Global.__Current.FB_PERMISSION_CLONE_INSTRUCTIONS,  __Global.__Current.TranslatedNameFromACLSection(aclSect)));
}

		// Permissions UI for a section (e.g. Project, Wiki, Discuss Group):
		internal static void EditUI(ACLSection aclSect, int ixSection, [Optional] string sJSHookFxnName) {
			Function<CEditableTable, string> fxnTableHtml = null;
			Function<string, string, string> fxnMoreLink= null;
			string sTableName = null;
			if (null == sJSHookFxnName) sJSHookFxnName = "";

			fxnTableHtml = delegate(CEditableTable table) {
				string sScript = null;
				string sRet = null;
				// The script defines a function named by the table's RefreshJsCallBackName. It
				// passes the returned id and XML to refreshPermissionsTables, so a change in one
				// table can refresh the others too.
				sScript = @" <script> function " + __Global.__Current.UnicodeClean(table.RefreshJsCallBackName) + "(sId, jXML){ refreshPermissionsTables(sId, jXML); " + ((sJSHookFxnName == "") ? "" : __Global.__Current.UnicodeClean(sJSHookFxnName) + "();") +" }; </script> ";
				sRet = table.RenderHtml() + sScript;
				return sRet;
				};

			// Both the icon link and the text link slide #idPermissions open or shut and cancel
			// the default click.
			fxnMoreLink = delegate(string sHTML, string sCSSClass) {
				string sRet = null;
				string sScript = null;
				sScript = @"<a href=""javascript: void 0;"" 
					" + __Global.__Current.AttrIfNotBlank("class", __Global.__Current.HtmlAttributeEncode(sCSSClass)) + @" 
					onclick=""$('#idPermissions').slideToggle(); return false;"">" + sHTML + "</a>";
				sRet = sScript;
				return sRet;
			};

	__Global.__Current.Response.Write(@"
		<div id=""idPermissionsShow"" style=""display:none;"">
			" + fxnMoreLink(Icons.GroupIcon(), "") + @"&nbsp;" + fxnMoreLink(__Global.__Current.FB_EDIT_PERMISSIONS, "dotted") + @" 
		</div>

		<div id=""idPermissions"" style=""margin-top:8px;"">
			" + GroupEditor.TableTitle(__Global.__Current.FB_NORMAL_USERS) + @"
			" + fxnTableHtml(PermissionsTableForType(aclSect, ixSection, false, false)) + @"<br />
			");
			if (__Global.__Current.g_config.fCommunity) { __Global.__Current.Response.Write(@"
				" + GroupEditor.TableTitle(__Global.__Current.FB_COMMUNITY_USERS) + @"
				" + fxnTableHtml(PermissionsTableForType(aclSect, ixSection, true, false)) + @"<br />
			");
			} __Global.__Current.Response.Write(@"
			" + GroupEditor.TableTitle(__Global.__Current.FB_ANONYMOUS_USERS) + @"
			" + fxnTableHtml(PermissionsTableForType(aclSect, ixSection, false, true)) + @"
			<div style=""margin-top:10px;margine-bottom:5px;width:350px;"" class=""editInstructions"">
				");
				sTableName = __Global.__Current.TranslatedNameFromACLSection(aclSect);
				__Global.__Current.Response.Write(@"
				");
				__Global.__Current.Response.Write(Strings.FormatString(__Global.__Current.FB_PERMISSIONS_INSTRUCTIONS, sTableName));
				__Global.__Current.Response.Write(@"
				<a href=""http://help.example/questions/4331/"">");
				__Global.__Current.Response.Write(Icons.InformationSmallIcon());
				__Global.__Current.Response.Write(@"</a>
			</div>
		</div>
		<script>
			");
			// RefreshPermissionsJS writes its function inside the script block that opens just
			// above.
			RefreshPermissionsJS(aclSect, ixSection);
			// The panel has no display:none of its own, so without scripts the tables stay
			// visible. This script collapses them and shows the toggle links.
			__Global.__Current.Response.Write(@"
			$('#idPermissions').hide();
			$('#idPermissionsShow').show();
		</script>
		");
}
		private static void RefreshPermissionsJS(ACLSection aclSect, int ixSection) {
	// For each of the three suffixes, the first element with that name in the XML goes to
	// EditableTableManager.result. A table missing from the response is left as it is.
	__Global.__Current.Response.Write(@"
			function refreshPermissionsTables(sId, jXML){
				jQuery.each([""Normal"", ""Community"", ""Public""], function(n, sIdExt) { 
					var s = ""PermissionsTable"" + sIdExt;
					var jXMLTable = $(s + "":first"", jXML);
					if (jXMLTable.length > 0) EditableTableManager.result(s, jXMLTable);
				});
			};
		");
}
		// RETURN the default value to display in the permission editor.
		private static int IPermissionDefault(ACLSection aclSect) {
	int iPermissionDefault = 0;

	switch (aclSect) {
		case ACLSection.Project:
			iPermissionDefault = aclWrite;
			break;
		case ACLSection.Wiki:
		case ACLSection.DiscussGroup:
			iPermissionDefault = aclRead;
			break;
		default:
			break;
	}

	return iPermissionDefault;
}
		// Build a table of radio buttons for a list of Persons or PermissionGroups.
		private static CEditableTable PermissionsTableForType(ACLSection aclSect, int ixSection, bool fCommunity, bool fPublic) {
	bool fShowRead = false;
	string sModifyHeader = null;

	fShowRead = true;
	switch (aclSect) {
		case ACLSection.Project:
			fShowRead = !fCommunity && !fPublic;
			sModifyHeader = fCommunity || fPublic ? __Global.__Current.FB_SUBMIT_CASES : __Global.__Current.FB_WRITE;
			break;
		case ACLSection.Wiki:
			sModifyHeader = __Global.__Current.FB_EDIT;
			break;
		case ACLSection.DiscussGroup:
			sModifyHeader = __Global.__Current.FB_POST;
			break;
		default:
			throw new 
				System.ArgumentException(Strings.FormatString("{0} is not a valid ACLSection for PermissionEditor.", Conversion.CLng(aclSect)));
	}
	return fPublic ? PermissionsTablePublic(aclSect, ixSection, sModifyHeader, fShowRead) : PermissionsTable(aclSect, ixSection, fCommunity, sModifyHeader, fShowRead);
}
		/// <summary>
		/// Builds the normal or community table in this order: header, built-in groups, groups with
		/// entries, persons with entries, then the add footer. The two tables have different names,
		/// so the client can refresh each one alone.
		/// </summary>
		private static CEditableTable PermissionsTable(ACLSection aclSect, int ixSection, bool fCommunity, string sModifyHeader, bool fShowRead) {
			string sTableName = null;
			CEditableTable table = null;
			CEditableTable __with27 = null;
			CDialogTemplate dlgTemplateRemove = null;
			Sub<string, string, int, bool, bool> fxnRow = null;
			Sub<int, string, int, bool> fxnGroup = null;
			Sub<int, string, int> fxnPerson = null;
			int iPermissionAll = 0;
			int iPermissionGroup = 0;
			RecordSet rs = null;
			bool fListAutocompletes = false;
			string sSelect = null;
			CEditableTable fxnRet = null;
			string sTableNameA = null;

			sTableName = VIEW_PERMISSIONS_TABLE + (fCommunity ? "Community" : "Normal");
			sTableNameA = sTableName;
			table = new CEditableTable(sTableName);
			__with27 = table;

			dlgTemplateRemove = new CDialogTemplate(null, null);
			// All rows share one remove dialog template. Each editable row adds its own
			// placeholder data under its row id.
			dlgTemplateRemove.Template = DialogConfirmRemoveMember(sTableNameA, true, aclSect, ixSection, fCommunity);
			__with27.AddDialogTemplate("removemember", dlgTemplateRemove);
			fxnRow = delegate(string sixPersonOrGroup, string sName, int iPermission, bool fGroup, bool fEditable) 
			{
				// Rows at level 0 are left out, so a removed member disappears from the table.
				if (iPermission > 0) {
					__with27.Body.Rows.Add(PermissionsTableRow(sTableNameA, sixPersonOrGroup, aclSect, ixSection, sName, iPermission, fGroup, fCommunity, fShowRead, fEditable));
					if (fEditable) dlgTemplateRemove.AddTemplateData(sixPersonOrGroup, DialogData(sixPersonOrGroup, sName));
				}
			};
			fxnGroup = delegate(int ixPermissionGroup, string sName, int iPermission, bool fEditable) 
			{
				fxnRow(GetSIxPermissionGroup(ixPermissionGroup), sName, iPermission, true, fEditable);
			};
			fxnPerson = delegate(int ixPerson, string sName, int iPermission) {
				fxnRow(GetSIxPerson(ixPerson), sName, iPermission, false, true);
			};

			// The header order (remove, name, optional read, modify, admin except in the community
			// table) must match the cells PermissionsTableRow adds.
			__with27.Header.AddCell(__Global.__Current.FB_REMOVE, null);
			__with27.Header.AddCell(__Global.__Current.FB_NAME, null);
			if (fShowRead) __with27.Header.AddCell(__Global.__Current.FB_READ, null);;
			__with27.Header.AddCell(sModifyHeader, null);
			if (!fCommunity) __with27.Header.AddCell(__Global.__Current.FB_ADMIN_SHORT, null);;
			if (fCommunity) { // Community users table.
				iPermissionAll = __Global.__Current.GetPermissionManager().QueryForGroup(aclSect, ixSection, ixPermissionGroupAllCommunityUsers);
				// All Community Users is only listed once it reaches the section's default level.
				// For example, a project needs 2, but a wiki at read (1) is already listed.
				if (iPermissionAll >= IPermissionDefault(aclSect))
					fxnGroup(ixPermissionGroupAllCommunityUsers, __Global.__Current.FB_ALL_COMMUNITY_USERS, iPermissionAll, true);
			} else { // Normal users table
				// Site administrators always show as admin and can't be edited or removed.
				fxnGroup(ixPermissionGroupSiteAdministrators, __Global.__Current.FB_SITE_ADMINISTRATORS, aclAdmin, false);
				iPermissionGroup = __Global.__Current.GetPermissionManager().QueryForGroup(aclSect, ixSection, ixPermissionGroupAllNormalUsers);
				if (iPermissionGroup > 0)
					fxnGroup(ixPermissionGroupAllNormalUsers, __Global.__Current.FB_ALL_NORMAL_USERS, iPermissionGroup, true);
			}


			// A null level becomes 0, and fxnRow then skips that row.
			rs = CPermissionManager.PermissionedGroupQuery(aclSect, ixSection, fCommunity).GetCommand().Execute();
			while (!rs.EOF) {
				fxnGroup((int)rs["ixPermissionGroup"].Value, (string)rs["sName"].Value, __Global.__Current.NullToZero(rs["iPermission"]), true);
				rs.MoveNext();
			} // while
			__Global.__Current.CloseRS(ref rs);
			rs = CPermissionManager.PermissionedPersonQuery(aclSect, ixSection, fCommunity).GetCommand().Execute();
			while (!rs.EOF) {
				fxnPerson((int)rs["ixPerson"].Value, (string)rs["sFullName"].Value, __Global.__Current.NullToZero(rs["iPermission"]));
				rs.MoveNext();
			} // while
			__Global.__Current.CloseRS(ref rs);

			// MixedSelect sets fListAutocompletes to whether any candidate is left to add.
			sSelect = MixedSelect(aclSect, ixSection, fCommunity, ref fListAutocompletes);
			if (fListAutocompletes) {
				// The inline form posts SetPermission with the default level as an à la carte
				// request, so HandlePre doesn't redirect and HandlePg answers with this table's
				// XML.
				__with27.AddInlineForm("addmember", sSelect + HiddenInputString(aclSect, ixSection, ACTION_SET_PERMISSION, fCommunity, true) + Forms.HiddenInput("iPermission", Conversion.CStr(IPermissionDefault(aclSect))) 
					+ Forms.HiddenInput(KEY_VIEW, VIEW_PERMISSIONS_TABLE));
				// The footer spans as many columns as the header has at this point, which is after
				// every column has been added.
				__with27.Footer.AddCellWithColspan(InlineAdderLinks(AddMemberUrl(aclSect, ixSection, fCommunity), sTableNameA, __Global.__Current.FB_ADD_USER_OR_GROUP, "addmember"), __with27.Header.Cells.Count);;
			} else {
				__with27.Footer.AddCellWithColspan(__Global.__Current.FB_GROUP_NO_MORE_USERS, __with27.Header.Cells.Count);;
			} // if

			fxnRet = table;
			return fxnRet;
		} // Function PermissionsTable

		/// <summary>
		/// One row for All Anonymous Users with None, optional Read, and Write radios. They share
		/// the radio name "iPermission" plus the group id, and the one matching the current level
		/// is checked. Its URLs carry the public view, so a change returns the public table.
		/// </summary>
		private static CEditableTable PermissionsTablePublic(ACLSection aclSect, int ixSection, string sModifyHeader, 
		bool fShowRead) {
			string sTableName = null;
			CEditableTable table = null;
			CEditableTable __with28 = null;
			string sTableNameA = null;
			int iPermission = 0;
			string sixPermissionGroup = null;
			CEditableTableRow row = null;
			Function<int, string, string> fxnRadio = null;
			CEditableTable fxnRet = null;

			sTableName = VIEW_PERMISSIONS_TABLE_PUBLIC;
			sTableNameA = sTableName;
			table = new CEditableTable(sTableName);
			__with28 = table;

			iPermission = __Global.__Current.GetPermissionManager().QueryForGroup(aclSect, ixSection, ixPermissionGroupAllAnonymousUsers);
			sixPermissionGroup = GetSIxPermissionGroup(ixPermissionGroupAllAnonymousUsers);
			row = new CEditableTableRow(sixPermissionGroup);
			fxnRadio = delegate(int iPermissionThis, string sLabel) {
				string sRet = null;
				sRet = RadioButton(sTableNameA, iPermissionThis, iPermission, aclSect, ixSection, sixPermissionGroup, false, VIEW_PERMISSIONS_TABLE_PUBLIC, sLabel);
				return sRet;
		};
			row.AddCell(
				fxnRadio(aclNone, __Global.__Current.FB_NONE) + 
				(fShowRead ? fxnRadio(aclRead, __Global.__Current.FB_READ) : "") +  
				fxnRadio(aclWrite, sModifyHeader), null);

			__with28.Body.Rows.Add(row);
			fxnRet = table;
			return fxnRet;
		} // Function PermissionsTablePublic
		/// <summary>
		/// The icon and the text both open the same inline adder and share one id, taken from the
		/// table name.
		/// </summary>
		private static string InlineAdderLinks(string sUrl, string sTableName, string sText, string sInlineFormId) {
			string sIdAdder = null;
			string sIconAdder = null;
			string sTextAdder = null;
			string sRet = null;

			sIdAdder = sTableName + "AdderLink";
			sIconAdder = CEditableTable.LinkInlineAdder(sTableName, sUrl, __Global.__Current.NewIconOnly(null), sIdAdder, sInlineFormId);
			sTextAdder = CEditableTable.LinkInlineAdder(sTableName, sUrl, __Global.__Current.UnicodeClean(sText), sIdAdder, sInlineFormId);
			sRet = Strings.FormatString("<nobr><div style=\"width:200px;\"id=\"{0}\">{1} {2}</div></nobr>", __Global.__Current.HtmlAttributeEncode(sIdAdder), sIconAdder, sTextAdder);
			return sRet;
		}
		private static CEditableTableRow PermissionsTableRow(string sTableName, string sixPersonOrGroup, ACLSection aclSect, int ixSection, string sName, int iPermission, 
		bool fGroup, bool fCommunity, bool fShowRead, bool fEditable) {
			bool fButtonEditable = false;
			CEditableTableRow row = null;
			CEditableTableRow __with29 = null;
			Sub<int, bool> fxnRadio = null;
			CEditableTableRow fxnRet = null;

			// On this particular row, editing should be controlled by
			// more than just whether the parent table is editable.
			fButtonEditable = fEditable && (__Global.__Current.IsAdmin() || iPermission < aclAdmin);

			row = new CEditableTableRow(sixPersonOrGroup);
			__with29 = row;

			// The remove link opens the shared "removemember" dialog template for this row, and it
			// also carries the RemoveMember view URL.
			if (fButtonEditable)
				__with29.AddCell(CEditableTable.LinkShowDialog(sTableName, "removemember", sixPersonOrGroup, RemoveMemberUrl(aclSect, ixSection, sixPersonOrGroup), 
					Icons.DeleteIcon()), "iconColumn");
			else
				__with29.AddCell("&nbsp;", null);

			__with29.AddCell((fGroup ? Icons.GroupIcon() + " " : "") + __Global.__Current.UnicodeClean(sName), null);
			fxnRadio = delegate(int iPermissionThis, bool fRadioEditable) {
				__with29.AddCell(RadioButton(sTableName, iPermissionThis, iPermission, aclSect, ixSection, sixPersonOrGroup, fCommunity, VIEW_PERMISSIONS_TABLE, 
					null, fRadioEditable), "iconColumn");
			};
			// Locked rows still show their level; their radios are rendered disabled.
			if (fShowRead) fxnRadio(aclRead, fButtonEditable);;
			fxnRadio(aclWrite, fButtonEditable);;
			// Only site admins can click the Admin radio, which matches the rule in the CanSet
			// checks that others stay below admin.
			if (!fCommunity) fxnRadio(aclAdmin, fButtonEditable && __Global.__Current.IsAdmin());;
			fxnRet = row;
			return fxnRet;
		}

		/// <summary>
		/// Clicking a radio that isn't already checked sends its SetPermission URL through
		/// EditableTableManager. Clicking the current level sends nothing. If fEditable is left
		/// out, the radio is editable.
		/// </summary>
		private static string RadioButton(string sTableName, int iPermission, int iPermissionCurrent, ACLSection aclSect, int ixSection, string sixPersonOrGroup, bool fCommunity, string sView, 
		[Optional] string sLabel, [Optional] bool? fEditable) {
			Hashtable ht = default(Hashtable);
			string sRadio = null;
			if (!fEditable.HasValue) {
				fEditable = true;
			}
			ht = new Hashtable();
			ht["onmousedown"] = (Strings.FormatString("if (!this.checked) EditableTableManager.submitRequest('{0}', '{1}'); return true;", sTableName, SetPermissionUrl(aclSect, ixSection, sixPersonOrGroup, iPermission, fCommunity, sView)));
			if (!fEditable.Value) {
				ht["disabled"] = "true";
			}
			sRadio = Forms.RadioInput("iPermission" + sixPersonOrGroup, Conversion.CStr(iPermission), iPermission == iPermissionCurrent, sLabel, null, ht);
			return sRadio;
		} // Function RadioButton

		// The key to having persons and groups in the same select is to prefix the persons
		// with a string, so later we can tell which is which by finding the prefix,
		// removing it from the beginning of the string, and converting the rest to a long.
		private static string MixedSelect(ACLSection aclSect, int ixSection, bool fCommunity, ref bool fAtLeastOneToAdd) {
			ArrayList listsVal = null;
			ArrayList listsName = null;
			ArrayList listsImgUrl = null;
			Sub<string, string, bool> fxnAdd = null;
			Sub<int, string> fxnPerson = null;
			Sub<int, string> fxnPermissionGroup = null;
			bool fCanSeeAll = false;
			CSelectQuery grp = null;
			RecordSet rs = null;
			RecordSet rsPersons = null;
			Hashtable htAttrs = default(Hashtable);
			string sRet = null;

			listsVal = new ArrayList();
			listsName = new ArrayList();
			listsImgUrl = new ArrayList();
			fxnAdd = delegate(string sixPersonOrGroup, string sName, bool fImg) {
				listsVal.Add(sixPersonOrGroup);
				listsName.Add(sName);
				listsImgUrl.Add(fImg ? Icons.GroupIconUrl() : "");
			};
			fxnPerson = delegate(int ixPerson, string sName) {
				if (__Global.__Current.GetMe().CanSee(ixPerson)) fxnAdd(GetSIxPerson(ixPerson), sName, false);
			};
			fxnPermissionGroup = delegate(int ixPermissionGroup, string sName) {
				fxnAdd(GetSIxPermissionGroup(ixPermissionGroup), sName, true);
			};

			fCanSeeAll = __Global.__Current.IsAdmin() || CPermissionManager.AllNormalUsersCanSeeAllNormalUsers();
			if (fCommunity) {
				if (__Global.__Current.GetPermissionManager().QueryForGroup(aclSect, ixSection, ixPermissionGroupAllCommunityUsers) == 0) 
					fxnPermissionGroup(ixPermissionGroupAllCommunityUsers, __Global.__Current.FB_ALL_COMMUNITY_USERS);;
			} else {
				if (fCanSeeAll) { // Let admins always select the all users group, because non-admins could have seen this coming:
					if (__Global.__Current.GetPermissionManager().QueryForGroup(aclSect, ixSection, ixPermissionGroupAllNormalUsers) == 0) 
					fxnPermissionGroup(ixPermissionGroupAllNormalUsers, __Global.__Current.FB_ALL_NORMAL_USERS);;
				}
			} // if
			grp = CPermissionManager.UnpermissionedGroupQuery(aclSect, ixSection, fCommunity);
			if (!fCanSeeAll && !fCommunity) {
				// The inner join keeps only groups whose ids appear in the current person's
				// group-membership query.
				grp.AddInnerJoinSelect(CPermissionGroup.ListPermissionGroupIDsQuery(__Global.__Current.GetPersonID()), "JPermissionGroup", "PermissionGroup.ixPermissionGroup = JPermissionGroup.ixPermissionGroup");
			}
			rs = grp.GetCommand().Execute();
			while (!rs.EOF) {
				fxnPermissionGroup((int)rs["ixPermissionGroup"].Value, (string)rs["sName"].Value);
				rs.MoveNext();
			} // while

			__Global.__Current.CloseRS(ref rs);
			rsPersons = CPermissionManager.UnpermissionedPersonQuery(aclSect, ixSection, fCommunity).GetCommand().Execute();
			while (!rsPersons.EOF) {
				fxnPerson((int)rsPersons["ixPerson"].Value, (string)rsPersons["sFullName"].Value);
				rsPersons.MoveNext();
			} // while
			__Global.__Current.CloseRS(ref rsPersons);

			// The caller uses this to choose between the select and the "no more users" message.
			fAtLeastOneToAdd = listsVal.Count > 0;

			htAttrs = new Hashtable();
			htAttrs["style"] = "width:154px;";
			sRet = Forms.SelectInput("sixPersonOrGroup", Arrays.ArrayFromICollectionString(listsName) , null, 
				Arrays.ArrayFromICollectionString(listsVal), 
				htAttrs, null, Arrays.ArrayFromICollectionString(listsImgUrl));
			return sRet;
		}


		/// <summary>
		/// Makes the hidden fields that route a post to HandlePre and then HandlePg: action token,
		/// action, à la carte flag, community flag, and the section as numbers. aclSect is written
		/// as an integer so ACLRequest can cast it back.
		/// </summary>
		private static string[] ActionHiddenInputs(ACLSection aclSect, int ixSection, string sAction, bool fCommunity, bool fAlaCartePost) {
			string[] ret = null;
			ret = new string[] { Forms.HiddenInput("pre", PRE), 
				Forms.HiddenInput("sActionToken", __Global.__Current.ActionToken(PRE)), 
				Forms.HiddenInput("pg", PG), 
				Forms.HiddenInput(KEY_ACTION, sAction), 
				Forms.HiddenInput("fAlaCarte", Conversion.CStr(__Global.__Current.IntFromBool(fAlaCartePost))), 
				Forms.HiddenInput("fCommunity", Conversion.CStr(__Global.__Current.IntFromBool(fCommunity))), 
				Forms.HiddenInput("aclSect", Conversion.CStr(Conversion.CLng(aclSect))), 
				Forms.HiddenInput("ixSection", Conversion.CStr(ixSection))
			};
			return ret;
		}

		private static string HiddenInputString(ACLSection aclSect, int ixSection, string sAction, bool fCommunity, bool fAlaCartePost) {
			return Strings.Join(ActionHiddenInputs(aclSect, ixSection, sAction, fCommunity, fAlaCartePost), " ");
		}
		/// <summary>
		/// Turns each hidden input from ActionHiddenInputs into a hidden item of a two-column
		/// dialog, which the callers then fill in.
		/// </summary>
		private static CDialog Dialog(ACLSection aclSect, int ixSection, string sAction, bool fCommunity, bool fAlaCartePost) {
			CDialog dlg = null;
			CDialog __with30 = null;
			string sHtmlHidden = null;
			IEnumerator en = default(IEnumerator);
			CDialog fxnRet = null;

			dlg = new CDoubleColumnDialog(null, null);
			__with30 = dlg;

			en = ActionHiddenInputs(aclSect, ixSection, sAction, fCommunity, fAlaCartePost).GetEnumerator();
			while (en.MoveNext()) {
				sHtmlHidden = (string)en.Current;
				__with30.Items.Add(CDialogItem.HiddenItem(sHtmlHidden));
			} // while
			fxnRet = dlg;
			return fxnRet;

		}

		/// <summary>
		/// The title needs the section's name, and SectionMemberName throws for an id that doesn't
		/// load. New members get the section's default level.
		/// </summary>
		private static CDialog DialogAddMember(bool fAlaCartePost, ACLSection aclSect, int ixSection, bool fCommunity) {
			CDialog dlg = null;
			CDialog __with31 = null;
			bool fAtLeastOneToAdd = false;
			string sSelect = null;
			CDialog fxnRet = null;

			dlg = Dialog(aclSect, ixSection, ACTION_SET_PERMISSION, fCommunity, fAlaCartePost);
			__with31 = dlg;

			__with31.sTitle = __Global.__Current.Swap2(__Global.__Current.FB_ADD_PERMISSION + ":", __Global.__Current.NameFromACLSection(aclSect), SectionMemberName(aclSect, ixSection));
			__with31.Items.Add(CDialogItem.HiddenInput("iPermission", Conversion.CStr(IPermissionDefault(aclSect))));
			__with31.Items.Add(CDialogItem.HiddenInput(KEY_VIEW, VIEW_PERMISSIONS_TABLE));

			fAtLeastOneToAdd = false;
			sSelect = MixedSelect(aclSect, ixSection, fCommunity, ref fAtLeastOneToAdd);
			if (fAtLeastOneToAdd) {
				__with31.Items.Add(new CDialogItem(sSelect, null, null));
			} else {
				__with31.Items.Add(new CDialogItem(__Global.__Current.FB_GROUP_NO_MORE_USERS, null, null));
			} // if
			__with31.Items.Add(new CDialogItem(Forms.SubmitOkCancel("OK"), null, null));
			fxnRet = dlg;
			return fxnRet;

		} // Function DialogAddMember

		/// <summary>
		/// Loads the section to get its display name, and throws ArgumentException when it doesn't
		/// load or the section type is unknown.
		/// </summary>
		private static string SectionMemberName(ACLSection aclSect, int ixSection) {
			CProject proj = null;
			CWiki wiki = null;
			CDiscussGroup dg = null;
			string sRet = null;
			bool fFound = false;
			switch (aclSect) {
				case ACLSection.Project:
					proj = new CProject();
					if (proj.Load(ixSection)) {
						sRet = __Global.__Current.GetProjectName(ixSection);
						fFound = true;
					}
					break;

				case ACLSection.Wiki:
					wiki = new CWiki(null);
					if (wiki.Load(ixSection)) {
						sRet = wiki.sWiki;
						fFound = true;
					}
					break;

				case ACLSection.DiscussGroup:
					dg = new CDiscussGroup();
					if (dg.Load(ixSection)) {
						sRet = dg.sFullName;
						fFound = true;
					}
					break;
				
				default:
					break;
			} // switch

			if (!fFound) throw new ArgumentException("Bad ixSection.");
			return sRet;

		}
		/// <summary>
		/// The notification's title is also the key that RemoveGroupAdminBackfillNotification
		/// deletes by, so both must use the same string.
		/// </summary>
		internal static void AddGroupAdminBackfillNotification() {
			CNotification notifier = null;

			notifier = new CNotification();
			notifier.AddNotification(__Global.__Current.FB_GROUP_BACKFILL_NOTIFICATION_TITLE, __Global.__Current.FB_GROUP_BACKFILL_NOTIFICATION_TEXT, ViewBackfillUrl());
		}

		private static void RemoveGroupAdminBackfillNotification() {
			CNotification notifier = null;

			notifier = new CNotification();
			notifier.DeleteMatchingSShortDesc(__Global.__Current.FB_GROUP_BACKFILL_NOTIFICATION_TITLE);
		}
		// Resolve all old group admins: optionally promote them to site admins,
		// then drop the old group permissions.
		private static void BackfillAllGroupAdmin(bool fUpgrade) {
			ArrayList listIxPersons = null;
			RecordSet rsIxPersons = null;
			int[] rgIxPersons = null;
			CUpdateQuery ucmd = null;
			CCmd cmd = null;

			if (fUpgrade) { 
				listIxPersons = new ArrayList();
				rsIxPersons = GroupAdminIdQuery().GetCommand().Execute();
				while (!rsIxPersons.EOF) {
					listIxPersons.Add(__Global.__Current.NullToZero(rsIxPersons["ixPerson"]));
					rsIxPersons.MoveNext();
				} // while
				__Global.__Current.CloseRS(ref rsIxPersons);
				// Nothing is updated when the list is empty, because an empty IN () list is not
				// valid SQL. PERSON_PREFIX also serves as the Person table name here.
				if (listIxPersons.Count > 0) {
					rgIxPersons = Arrays.ArrayFromICollectionInt32(listIxPersons);
					ucmd = new CUpdateQuery(PERSON_PREFIX);
					ucmd.AddWhere(Strings.FormatString("ixPerson IN ({0})", Strings.Join(rgIxPersons, ",")));
					ucmd.UpdateInt("fAdministrator", 1);
					ucmd.Execute();
				} // if
			} // if

			cmd = __Global.__Current.GetCmd("DELETE FROM ACL WHERE ACL.sSectionName = 'Group'", "");
			cmd.ExecuteNonQuery();
		} // Sub BackfillAllGroupAdmin

		/// <summary>
		/// The form posts the backfill-all action to HandlePre and the backfill view to HandlePg.
		/// OK runs the action and Cancel skips it, and either way HandlePre redirects back to the
		/// backfill list.
		/// </summary>
		private static void RenderConfirmBackfillAll(bool fUpgrade) {
			string sOperation = null;

			sOperation = fUpgrade ? "upgrade" : "downgrade";
			__Global.__Current.Response.Write(@"
		<div style=""width:700px;"">
		<form action=""default.asp"" method=""POST"">
		<p class=""headline"">Are you sure you want to ");
		__Global.__Current.Response.Write(sOperation);
		__Global.__Current.Response.Write(@" all old group admins?</p>
		");
		__Global.__Current.Response.Write(Forms.HiddenInput(KEY_VIEW, VIEW_GROUP_ADMIN_BACKFILL));
		__Global.__Current.Response.Write(@"
		");
		__Global.__Current.Response.Write(Forms.HiddenInput("pg", PG));
		__Global.__Current.Response.Write(@"
		");
		__Global.__Current.Response.Write(Forms.HiddenInput("pre", PRE));
		__Global.__Current.Response.Write(@"
		");
		__Global.__Current.Response.Write(Forms.HiddenInput(KEY_ACTION, ACTION_BACKFILL_ALL_GROUP_ADMIN));
		__Global.__Current.Response.Write(@"
		");
		__Global.__Current.Response.Write(Forms.HiddenInput("sActionToken", __Global.__Current.ActionToken(PRE)));
		__Global.__Current.Response.Write(@"
		");
		__Global.__Current.Response.Write(Forms.HiddenInput("fUpgrade", Conversion.CStr(__Global.__Current.IntFromBool(fUpgrade))));
		__Global.__Current.Response.Write(@"
		");
		__Global.__Current.Response.Write(Forms.SubmitOkCancel("OK"));
		__Global.__Current.Response.Write(@"
		</form>
		</div>
		");
} // RenderConfirmBackfillAll

		/// <summary>
		/// Promotes the person only when fUpgrade is set and the person exists. Their Group-section
		/// entries are deleted in every case.
		/// </summary>
		private static void BackfillGroupAdmin(int ixPerson, bool fUpgrade) {
			CPerson p = null;
			CDeleteQuery cmd = null;

			if (fUpgrade) { 
				p = CPerson.GetPerson(ixPerson);
				if (p != null) {
					p.fAdministrator = true;
					p.Commit();
				} // if
			} // if

			cmd = new CDeleteQuery("ACL"); 
			cmd.AddWhere("ACL.ixPerson = @ixPerson");
			cmd.SetParamInt("ixPerson", ixPerson);
			cmd.AddWhere("ACL.sSectionName = 'Group'");
			cmd.Execute();

		} // Sub BackfillGroupAdmin

		/// <summary>
		/// Selects each distinct person holding a Group-section entry at level 3, the value of
		/// aclAdmin. GroupAdminQuery adds the name and sorting, and NotifyGroupBackfill counts the
		/// same condition without DISTINCT, which is fine since it is only compared with zero.
		/// </summary>
		private static CSelectQuery GroupAdminIdQuery() {
			CSelectQuery ret = null;
			CSelectQuery sqlGroupAdmins = null;
			sqlGroupAdmins = new CSelectQuery(PERSON_PREFIX, null, null);
			sqlGroupAdmins.Distinct = true;
			sqlGroupAdmins.AddInnerJoin("ACL", "Person.ixPerson = ACL.ixPerson", null);
			sqlGroupAdmins.AddWhere("ACL.sSectionName = 'Group'");
			sqlGroupAdmins.AddWhere("ACL.iPermission = 3");
			sqlGroupAdmins.AddSelect("Person.ixPerson AS ixPerson");
			ret = sqlGroupAdmins;
			return ret;
		}
		private static CSelectQuery GroupAdminQuery() {
			CSelectQuery ret = null;
			CSelectQuery __with32 = null;
			ret = GroupAdminIdQuery();
			__with32 = ret;
			__with32.AddSelect("Person.sFullName AS sFullName");
			__with32.AddOrderBy("Person.sFullName");
			return ret;

		} // GroupAdminQuery


		/// <summary>
		/// A null table covers both "no group admins left" and "query failed". In both cases the
		/// notification is cleared and a message is shown.
		/// </summary>
		private static void RenderAdminBackfill() {
			CEditableTable tableAdmin = null;

			__Global.__Current.Response.Write(@"<div style=""width:500px;"">
		<p class=""headline"">Manage Group Admins</p>");

			tableAdmin = TableAdminBackfill();
			if (tableAdmin == null) {
				RemoveGroupAdminBackfillNotification();
				__Global.__Current.Response.Write(__Global.__Current.FB_GROUP_BACKFILL_NO_GROUP_ADMINS);
			} else {
				__Global.__Current.Response.Write(@"
			" + __Global.__Current.InsertURL(__Global.__Current.FB_GROUP_BACKFILL_INSTRUCTIONS, "http://www.vendor.example/Contact.html") + @"
			<br/>" + tableAdmin.RenderHtml() + "</div>");
			} // if
	}

		// RETURN an editable table of old Group permission admins for the
		// purpose of resolving the difference with modern permissions.
		// RETURN null if no records found.
		private static CEditableTable TableAdminBackfill() {
			CSelectQuery sqlGroupAdmins = null;
			RecordSet rs = null;
			CEditableTable table = null;
			CEditableTable __with33 = null;
			CEditableTableCell cellCountDown = null;
			int ixPerson = 0;
			string sFullName = null;
			string sUrlCancel = null;
			string sUrlOK = null;
			CEditableTable fxnRet = null;

			sqlGroupAdmins = GroupAdminQuery();
			// A failing query is treated the same as having no rows.
			try {
				rs = sqlGroupAdmins.GetCommand().Execute();
			} catch (Exception) {
				return null;
			}
			if (rs.EOF) {
				__Global.__Current.CloseRS(ref rs);
				fxnRet = null;
			} else {
				table = new CEditableTable(VIEW_GROUP_ADMIN_BACKFILL);
				__with33 = table;
				__with33.Header.AddCell(__Global.__Current.FB_NAME, null);
				cellCountDown = new CEditableTableCell();
				cellCountDown.sHtml = __Global.__Current.FB_GROUP_BACKFILL_DISMISS;
				cellCountDown.sWidth = "100px";
				__with33.Header.Cells.Add(cellCountDown);
				__with33.Header.AddCell(__Global.__Current.FB_GROUP_BACKFILL_PROMOTE_TO_SITE_ADMIN, null);
				while (!rs.EOF) {
					ixPerson = __Global.__Current.NullToZero(rs["ixPerson"]);
					sFullName = __Global.__Current.NullToBlank(rs["sFullName"]);
					// Rows whose person id is null or 0 are skipped.
					if (ixPerson != 0) {
						__with33.Body.AddRow(TableRowAdminBackfill(ixPerson, sFullName));
					}
					rs.MoveNext();
				} // while
				// The "all" links only appear with two or more rows, and they lead to the
				// confirmation view rather than running the action straight away.
				if (__with33.Body.Rows.Count > 1) {
					__with33.Footer.AddCell(Strings.FormatString("<b>{0}</b>", __Global.__Current.FB_ALL), null);
					sUrlCancel = Strings.FormatString("default.asp?pg={0}&{1}={2}&fUpgrade=0", PG, KEY_VIEW, VIEW_CONFIRM_BACKFILL_ALL);
					sUrlOK = Strings.FormatString("default.asp?pg={0}&{1}={2}&fUpgrade=1", PG, KEY_VIEW, VIEW_CONFIRM_BACKFILL_ALL);
					__with33.Footer.AddCell(Strings.FormatString("<b><a href=\"{0}\">{1}</a></b>", sUrlCancel, __Global.__Current.FB_GROUP_BACKFILL_DISMISS_ALL), null);
					__with33.Footer.AddCell(Strings.FormatString("<b><a href=\"{0}\">{1}</a></b>", sUrlOK, __Global.__Current.FB_GROUP_BACKFILL_PROMOTE_ALL), null);
				} // if

				__Global.__Current.CloseRS(ref rs);
				fxnRet = table;
			} // if

			return fxnRet;

		} // TableAdminBackfill

		/// <summary>
		/// Each row links to the backfill view with the action, its action token and the person id.
		/// The two links differ only in the fUpgrade=0 or fUpgrade=1 added to the end.
		/// </summary>
		private static CEditableTableRow TableRowAdminBackfill(int ixPerson, string sFullName) {
			CEditableTableRow row = null;
			string urlQuery = null;
			CEditableTableRow __with34 = null;
			CEditableTableRow fxnRet = null;

			row = new CEditableTableRow(Conversion.CStr(ixPerson));

			urlQuery = Strings.FormatString("{0}&pre={1}&{2}={3}&{4}={5}&ixPerson={6}", ViewBackfillUrl(), PRE, KEY_ACTION, ACTION_BACKFILL_GROUP_ADMIN, "sActionToken", 
				__Global.__Current.ActionToken(PRE), ixPerson);
			__with34 = row;

			__with34.AddCell(__Global.__Current.UnicodeClean(sFullName), null);
			__with34.AddCell(Strings.FormatString(@"<a href=""{0}&fUpgrade=0"">{1}</a>", __Global.__Current.HtmlAttributeEncode(urlQuery), __Global.__Current.FB_GROUP_BACKFILL_DISMISS), null);
			__with34.AddCell(Strings.FormatString(@"<a href=""{0}&fUpgrade=1"">{1}</a>", __Global.__Current.HtmlAttributeEncode(urlQuery), __Global.__Current.FB_GROUP_BACKFILL_PROMOTE), null);
			fxnRet = row;
			return fxnRet;

		} // Function TableRowAdminBackfill


		/// <summary>
		/// {sName} and {sixPersonOrGroup} are placeholders that DialogData fills for each row.
		/// Posting level 0 removes the entry. sTableName is empty when the dialog is shown as its
		/// own page.
		/// </summary>
		private static CDialog DialogConfirmRemoveMember(string sTableName, bool fAlaCartePost, ACLSection aclSect, int ixSection, bool fCommunity) {
			CDialog dlg = null;
			CDialog __with35 = null;
			CDialog fxnRet = null;

			dlg = Dialog(aclSect, ixSection, ACTION_SET_PERMISSION, fCommunity, fAlaCartePost);
			__with35 = dlg;

			__with35.sTitle = __Global.__Current.Swap1(__Global.__Current.FB_REMOVE_PERMISSION, "{sName}");
			__with35.Items.Add(CDialogItem.HiddenInput("sixPersonOrGroup", "{sixPersonOrGroup}"));
			__with35.Items.Add(CDialogItem.HiddenInput("iPermission", Conversion.CStr(0)));
			__with35.Items.Add(CEditableTable.DialogItemOkCancel(sTableName, "OK"));
			fxnRet = dlg;
			return fxnRet;
		}

		/// <summary>
		/// The keys must match the placeholders in DialogConfirmRemoveMember. The name goes through
		/// UnicodeClean before it is put into the template.
		/// </summary>
		private static Hashtable DialogData(string sixPersonOrGroup, string sName) {
			Hashtable htRet = default(Hashtable);
			htRet = new Hashtable();
			htRet["sixPersonOrGroup"] = sixPersonOrGroup;
			htRet["sName"] = __Global.__Current.UnicodeClean(sName);
			return htRet;
		}

		private static ACLSection ACLRequest(string sKey) {
			return (ACLSection)__Global.__Current.IntRequest(sKey);
		}

		private static string GetSIxPerson(int ixPerson) {
			return PERSON_PREFIX + ixPerson;
		}
		private static string GetSIxPermissionGroup(int ixGroup) {
			return PERMISSION_GROUP_PREFIX + ixGroup;
		}
		private static int IxPersonFromMulti(string sixPersonOrGroup) {
			return IxEntityFromMulti(PERSON_PREFIX, sixPersonOrGroup);
		}
		private static int IxPermissionGroupFromMulti(string sixPersonOrGroup) {
			return IxEntityFromMulti(PERMISSION_GROUP_PREFIX, sixPersonOrGroup);
		}
		/// <summary>
		/// Returns the number after the prefix, or 0 when the string is null or has another prefix.
		/// For example, ("Group", "Group-10") gives -10, and ("Person", "Group-10") gives 0. A
		/// result of 0 means "not this kind of id".
		/// </summary>
		private static int IxEntityFromMulti(string sPrefix, string sixPersonOrGroup) {
			int ixRet = 0;
			if (sixPersonOrGroup != null && sixPersonOrGroup.StartsWith(sPrefix)) {
				ixRet = Conversion.CLng(sixPersonOrGroup.Remove(0, Strings.Len(sPrefix)));
			} else ixRet = 0;
			return ixRet;
			
		}

		private static string Url(ACLSection aclSect) {
			return Strings.FormatString("default.asp?pg={0}&aclSect={1}", PG, Conversion.CLng(aclSect));
		}
		/// <summary>
		/// For example, SetPermissionUrl builds default.asp?pg=pgPermissions&amp;aclSect=N&amp;,
		/// then the ProtectedURLPre output, then sAction=SetPermission&amp;sView=…, and then adds
		/// the section, row id, level and community flag.
		/// </summary>
		private static string ActionUrl(ACLSection aclSect, string sAction, string sView) {
			return Strings.FormatString("{0}&{1}&{2}={3}&{4}={5}", Url(aclSect), __Global.__Current.ProtectedURLPre(PRE), KEY_ACTION, sAction, KEY_VIEW, sView);
		}
		private static string ViewUrl(ACLSection aclSect, string sView, int ixSection) {
			return Strings.FormatString("{0}&{1}={2}&ixSection={3}", Url(aclSect), KEY_VIEW, sView, ixSection);
		}
		private static string AddMemberUrl(ACLSection aclSect, int ixSection, bool fCommunity) {
			return Strings.FormatString("{0}&fCommunity={1}", ViewUrl(aclSect, VIEW_ADD_MEMBER, ixSection), __Global.__Current.IntFromBool(fCommunity));
		}

		private static string RemoveMemberUrl(ACLSection aclSect, int ixSection, string sixPersonOrGroup) {
			return Strings.FormatString("{0}&{1}={2}", ViewUrl(aclSect, VIEW_REMOVE_MEMBER, ixSection), "sixPersonOrGroup", sixPersonOrGroup);
		}

		private static string ViewBackfillUrl() {
			return Strings.FormatString("default.asp?pg={0}&{1}={2}", PG, KEY_VIEW, VIEW_GROUP_ADMIN_BACKFILL);
		}

		private static string SetPermissionUrl(ACLSection aclSect, int ixSection, string sixPersonOrGroup, int iPermission, bool fCommunity, string sView) {
			return Strings.FormatString("{0}&ixSection={1}&sixPersonOrGroup={2}&iPermission={3}&fCommunity={4}", ActionUrl(aclSect, ACTION_SET_PERMISSION, sView), ixSection, sixPersonOrGroup, iPermission, __Global.__Current.IntFromBool(fCommunity));
		}

		private static string RefreshTableUrl(ACLSection aclSect, int ixSection, bool fCommunity, string sView) {
			return Strings.FormatString("{0}&fCommunity={1}", ViewUrl(aclSect, sView, ixSection), __Global.__Current.IntFromBool(fCommunity));
		}

		/// <summary>
		/// Each known section type goes to its own edit page with the id, and any other type goes
		/// to the bare default.asp.
		/// </summary>
		private static string PageNextFromSection(ACLSection aclSect, int ixSection) {
			string sPageNext = null;
			string sUrl = null;

			sUrl = "default.asp?";
			switch (aclSect) {
				case ACLSection.Project:
					sPageNext = sUrl + "pg=pgEditProject&ixProject=" + ixSection;
					break;
				case ACLSection.Wiki:
					sPageNext = sUrl + "pg=pgEditWiki&ixWiki=" + ixSection;
					break;
				case ACLSection.DiscussGroup:
					sPageNext = sUrl + "pg=pgDiscussGroup&ixDiscussGroup=" + ixSection;
					break;
				default:
					sPageNext = sUrl;
					break;
			}

			return sPageNext;
		}
		internal static void NotifyGroupBackfill() {
			CCmd cmd = null;
			int c = 0;

			// This uses the same condition as GroupAdminIdQuery (Group section, level 3), so the
			// notification appears exactly when the backfill table would have rows.
			cmd = __Global.__Current.GetCmd(@" SELECT COUNT(*) FROM Person INNER JOIN ACL ON (ACL.ixPerson = Person.ixPerson) WHERE ACL.iPermission = 3 AND ACL.sSectionName = 'Group' ", "");
			c = 0;
			try {
				c = cmd.ExecuteScalarInt32(0);
			} catch (Exception) {
				return; // Don't add an alert when the underlying problem should be fixed instead.
			}

			if (c != 0) {
				AddGroupAdminBackfillNotification();
			}
		} // SUB NotifyGroupBackfill
	}
	}
