/*
 * Manages permission groups on one admin page. It creates, renames, deletes and undeletes groups,
 * adds or removes person members, and for community groups adds or removes wildcard email domains.
 * HandlePre applies the posted sAction and stores what changed (edited group, member or domain,
 * error, view) on the current __Global. When the request is not ala-carte and something changed,
 * it redirects to the list or to the group's edit page. HandlePg then chooses a view, taking the
 * stored one first and the sView request value otherwise, and writes either full HTML forms or
 * ala-carte XML fragments. Tables carry dialog templates whose {name} placeholders are filled from
 * per-row Hashtables with matching keys.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.UI.Dialog;
using ObdaLor.DrataRa.UI.EditableTable;
using ObdaLor.Core;

namespace ObdaLor.DrataRa.UI {

	/// <summary>
	/// Every member is static, so the class keeps no state between requests; anything one step
	/// leaves for a later step is written to fields on g.
	/// </summary>
	internal class GroupEditor {
		/*
			Constants
		*/
		public const string PRE    = "preEditGroup";
		public const string PG     = "pgGroups";
		/// <summary>
		/// Actions arrive under sAction and are handled by HandlePre; views arrive under sView and
		/// are chosen by HandlePg.
		/// </summary>
		public const string KEY_ACTION = "sAction";
		public const string KEY_VIEW = "sView";

		/// <summary>
		/// ACTION_CREATE and VIEW_CREATE share the text "Create" but are read under different keys,
		/// so they never collide.
		/// </summary>
		public const string ACTION_CREATE = "Create";
		public const string ACTION_EDIT = "Edit";
		public const string ACTION_DELETE = "Delete";
		public const string ACTION_UNDELETE = "Undelete";
		public const string ACTION_ADD_MEMBER = "AddMember";
		public const string ACTION_ADD_WILDCARD = "AddWildcard";
		public const string ACTION_REMOVE_WILDCARD = "RemoveWildcard";
		public const string ACTION_REMOVE_MEMBER = "RemoveMember";
		
		public const string VIEW_LIST             = "List";
		public const string VIEW_LIST_MEMBERS     = "ListMembers";
		public const string VIEW_LIST_WILDCARDS   = "ListWildcards";
		public const string VIEW_CREATE           = "Create";
		public const string VIEW_EDIT             = "Edit";
		public const string VIEW_DELETE           = "DeleteDialog";
		public const string VIEW_ADD_MEMBER       = "AddMemberDialog";
		public const string VIEW_CONFIRM_REMOVE_MEMBER           = "RemoveMemberDialog";
		public const string VIEW_ADD_WILDCARD     = "AddWildcardDialog";
		public const string VIEW_CONFIRM_REMOVE_WILDCARD           = "RemoveWildcardDialog";

		public const string VIEW_CONFIRM_DELETE   = "ConfirmDelete";
		/// <summary>
		/// HandlePre sets this view only when an added wildcard fails domain validation.
		/// </summary>
		public const string VIEW_ERROR            = "ShowError";

		/// <summary>
		/// ValidateDomain applies this case-insensitively. The pattern needs one or more
		/// dot-terminated labels of letters or digits, with optional hyphen parts, and then 2 to 6
		/// letters. "mail.example.org" passes; "localhost" has no dot and fails.
		/// </summary>
		public const string EMAIL_DOMAIN_PATTERN = @"^(?:[a-z0-9]+(?:-[a-z0-9]*)*\.)+[a-z]{2,6}$";

		/// <summary>
		/// Shortcut to the request's __Global, which carries the request, response, localized
		/// strings and all editor state used below.
		/// </summary>
		private static __Global g
		{
			get { return __Global.__Current; }
		}
		
		//
		// Action handler
		//
		internal static void HandlePre() 
		{
			// Only the non-cancel branch fills these. sDomain is computed for every action, but
			// only the wildcard cases read it.
			CPermissionGroup group = null;
			string sDomain = null;
			// Each redirect fires only outside ala-carte mode and only when the matching edited
			// field shows a change. Otherwise control falls through to HandlePg, which renders the
			// result, or the XML fragment for an Ajax post.
			Wasabi.Runtime.Functional.Sub redirectToList = () => 
				{ if (!g.fAlaCarte && g.g_ixGroupEditorGroupEdited > 0) { g.Response.Redirect(GroupEditor.Url()); } };
			Wasabi.Runtime.Functional.Sub redirectToPermGroup = () => 
				{ if (!g.fAlaCarte && g.g_ixGroupEditorGroupMemberEdited > 0) { g.Response.Redirect(PermissionGroupUrl(g.IntRequest("ixPermissionGroup"))); } };
			Wasabi.Runtime.Functional.Sub redirectToPermGroupForWildcard = () => 
				{ if (!g.fAlaCarte && g.g_sGroupEditorGroupDomainEdited != "") { g.Response.Redirect(PermissionGroupUrl(g.IntRequest("ixPermissionGroup"))); } };
			
			// A Cancel press posts the cancel label as the OK button's value. No data changes;
			// only the next view is chosen.
			if (g.Request["OK"] == g.FB_CANCEL) {
				string sAction = g.Request[KEY_ACTION];
				// Cancelling a member or wildcard dialog returns to the group's Edit view, which
				// holds those tables. Cancelling anything else returns to the list.
				if (sAction == ACTION_ADD_MEMBER || sAction == ACTION_REMOVE_MEMBER
				    || sAction == ACTION_ADD_WILDCARD || sAction == ACTION_REMOVE_WILDCARD) {
					g.g_sGroupEditorView = VIEW_EDIT;
				} else {
					g.g_sGroupEditorView = VIEW_LIST;
				}

			} else {
				group = new CPermissionGroup();
				sDomain = GetDomainFromRequest();

				switch(g.Request[KEY_ACTION]) {
					case ACTION_CREATE:
						// A failed commit returns 0. That keeps redirectToList from firing and
						// switches to the Create view, so the form is shown again with g.errName.
						g.g_ixGroupEditorGroupEdited = CreateFromRequest();
						if (g.g_ixGroupEditorGroupEdited == 0) {
							g.g_sGroupEditorView = VIEW_CREATE;
						}
						redirectToList();
						break;
					case ACTION_EDIT:
						// On success the browser goes back to the list. On failure the posted
						// sView (Edit, from DialogEdit's hidden input) makes HandlePg redisplay
						// the edit form.
						if (EditFromRequest()) {
							g.Response.Redirect(Url());
						}
						break;
					case ACTION_DELETE:
						// Delete runs only if Load succeeds, because && short-circuits. The edited
						// index is set only when both succeed.
						if (group.Load(g.IntRequest("ixPermissionGroup")) && group.Delete()) {
							g.g_ixGroupEditorGroupEdited = group.ixPermissionGroup;
						}
						redirectToList();
						break;
					case ACTION_UNDELETE:
						if (group.Load(g.IntRequest("ixPermissionGroup")) && group.Undelete()) {
							g.g_ixGroupEditorGroupEdited = group.ixPermissionGroup;
						}
						redirectToList();
						break;
					case ACTION_ADD_MEMBER:
						// Both the group and the person come from the request. The person is
						// wrapped in a one-element array for the bulk add call.
						if (CPermissionGroup.AddMembersToPermissionGroup(g.IntRequest("ixPermissionGroup"),
								new int[] { g.IntRequest("ixPerson") })) {
							g.g_ixGroupEditorGroupMemberEdited = g.IntRequest("ixPerson");
						}
						redirectToPermGroup();
						break;
					case ACTION_REMOVE_MEMBER:
						if (CPermissionGroup.RemoveMembersFromPermissionGroup(g.IntRequest("ixPermissionGroup"),
								new int[] { g.IntRequest("ixPerson") })) {
							g.g_ixGroupEditorGroupMemberEdited = g.IntRequest("ixPerson");
						}
						redirectToPermGroup();
						break;
					case ACTION_ADD_WILDCARD:
						// GetDomainFromRequest returns "" for missing or invalid input. The early
						// return skips any redirect so HandlePg can show the error view.
						if (sDomain == "") {
							g.errGroupEditor = g.FB_GROUP_INVALID_WILDCARD_ERROR;
							g.g_sGroupEditorView = VIEW_ERROR;
							return;
						}
						if (CPermissionGroup.AddWildcardMemberToPermissionGroup(g.IntRequest("ixPermissionGroup"),
										 sDomain)) {
							g.g_sGroupEditorGroupDomainEdited = sDomain;
						}
						redirectToPermGroupForWildcard();
						break;
					case ACTION_REMOVE_WILDCARD:
						// The domain here normally comes from the hidden sDomain field of the
						// remove dialog or from the remove link.
						if (CPermissionGroup.RemoveWildcardMemberFromPermissionGroup(g.IntRequest("ixPermissionGroup"),
										 sDomain)) {
							g.g_sGroupEditorGroupDomainEdited = sDomain;
						}
						redirectToPermGroupForWildcard();
						break;
				}
			}
		}

		//
		// Presentation
		//
		internal static void HandlePg()
		{
			// A view set by HandlePre in this request wins. Only when none was set is the
			// requested sView used.
			if (g.IsNothingOrEmpty(g.g_sGroupEditorView)) {
				g.g_sGroupEditorView = g.Request[KEY_VIEW];
			}

			switch(g.g_sGroupEditorView) {
				case VIEW_CREATE:
					// Ala-carte posts get only the create dialog as XML, which carries the name
					// error. Plain posts get the full inline create form.
					if (g.fAlaCarte) {
						CreateErrorAlaCarte(g.BoolRequest("fCommunity"),
								 g.errName);
					} else {
						Create(g.BoolRequest("fCommunity"), g.errName);
					}
					break;
				case VIEW_EDIT:
					Edit(g.IntRequest("ixPermissionGroup"),
								 g.errName);
					break;
				// The member and wildcard list views are XML fragments for ala-carte refreshes. A
				// plain request falls back to the whole edit page.
				case VIEW_LIST_MEMBERS:
					if (g.fAlaCarte) {
						ListMembers(g.IntRequest("ixPermissionGroup"),
								 g.g_ixGroupEditorGroupMemberEdited);
					} else {
						Edit(g.IntRequest("ixPermissionGroup"),
									 g.errName);
					}
					break;
				case VIEW_LIST_WILDCARDS:
					if (g.fAlaCarte) {
						ListWildcards(g.IntRequest("ixPermissionGroup"),
								 g.g_sGroupEditorGroupDomainEdited);
					} else {
						Edit(g.IntRequest("ixPermissionGroup"),
									 g.errName);
					}
					break;
				// These views are the confirmation or input dialogs that non-JavaScript browsers
				// reach through the icon links' href URLs.
				case VIEW_ADD_MEMBER:
				case VIEW_CONFIRM_REMOVE_MEMBER:
				case VIEW_ADD_WILDCARD:
				case VIEW_CONFIRM_REMOVE_WILDCARD:
				case VIEW_DELETE:
					 DisplayNonJsDialog(g.g_sGroupEditorView, 
									g.IntRequest("ixPermissionGroup"));
					break;
				// Only the invalid-wildcard error is handled. Any other error value writes nothing
				// for this view.
				case VIEW_ERROR:
					if (g.errGroupEditor == g.FB_GROUP_INVALID_WILDCARD_ERROR) {
						if (g.fAlaCarte) {
							InvalidWildcardError();
						} else {
							DisplayNonJsDialog(VIEW_ADD_WILDCARD,
							                   g.IntRequest("ixPermissionGroup"));
						}
					}
					break;
				// An empty or unknown view shows the group list. In ala-carte mode only the table
				// for the requested community flag is returned, as XML.
				default:
					if (g.fAlaCarte) {
						 ListAlaCarte(g.BoolRequest("fCommunity"),
										 g.g_ixGroupEditorGroupEdited,
										 g.errName);
					} else {
						 List();
					}
					break;
			}
		}

		#region Non-JavaScript dialogs versus Ajax
		// dialogs are formatted for both Ajax and non-JavaScript browsers
		private static void DisplayNonJsDialog(string sView,
											 int ixPermissionGroup)
		{
			CPermissionGroup permgroup = null;
			CPerson person = null;
			CDialog dialog = null;
			Hashtable dictData = null;

			// Every dialog is built with fAlaCartePost false, so its hidden inputs make the OK
			// post a normal page request. If the group fails to load, the plain list is shown
			// instead.
			permgroup = new CPermissionGroup();
			if (permgroup.Load(ixPermissionGroup)) {
				switch(sView) {
					case VIEW_ADD_MEMBER:
						dialog = DialogAddMember(false,
										 permgroup);
						dictData = DialogData(permgroup);
						break;
					case VIEW_CONFIRM_REMOVE_MEMBER:
						dialog = DialogRemoveMember(false,
										 permgroup);
						// A missing person leaves no data for the {ixPerson} and {sFullName}
						// placeholders, so the list is shown and the method returns before writing
						// a form.
						person = CPerson.GetPerson(g.IntRequest("ixPerson"));
						if (person != null) {
							dictData = DialogRemoveMemberData(permgroup,
											 person);
						} else {
							// person must be invalid, just list
							List();
							return;
						}
						break;
					case VIEW_ADD_WILDCARD:
						dialog = DialogAddWildcard(false,
										 permgroup);
						dictData = DialogData(permgroup);
						break;
					case VIEW_CONFIRM_REMOVE_WILDCARD:
						dialog = DialogRemoveWildcard(false,
										 permgroup);
						// The domain is taken from the request again, so an invalid or missing
						// sDomain leaves an empty {sDomain} value.
						dictData = DialogRemoveWildcardData(permgroup,
											 GetDomainFromRequest());
						break;
					case VIEW_DELETE:
						dialog = DialogDelete(false,
										 "",
										 permgroup.fCommunity);
						dictData = DialogDeleteData(permgroup);
						break;
					default:
						List();
						break;
				}
				
				// RenderDialogHtml fills the dialog's placeholders from dictData. The form posts
				// to default.asp, where the hidden pre/pg inputs route it back to HandlePre.
				g.Response.Write(@"<form method=""POST"" action=""default.asp"">
			");
				g.Response.Write(CDialogTemplate.RenderDialogHtml(dialog, dictData));
				g.Response.Write(@"
			</form>
			");
			} else {
				// if group invalid, just list
				List();
			}
		}

		#endregion

		#region List display
		/// <summary>
		/// Returns the inline-form error as XML for the "addwildcardform" form that WildcardsTable
		/// registers, so the Ajax caller can show it beside the input.
		/// </summary>
		private static void InvalidWildcardError()
		{
			g.AlaCarteStart();
			CEditableTable.RenderInlineFormErrorXml("addwildcardform",
											 g.errGroupEditor);
			g.AlaCarteStop();
		}

		/// <summary>
		/// Rebuilds one group table and returns it as XML. The edited group's index is passed as
		/// text, and it is "0" when nothing was edited.
		/// </summary>
		private static void ListAlaCarte(bool fCommunity, 
										 int ixPermissionGroupEdited, 
										 string sErrName)
		{
			g.AlaCarteStart();
			g.Response.Write(GroupTable(fCommunity).RenderXml(Wasabi.Runtime.Conversion.CStr(ixPermissionGroupEdited)));
			g.AlaCarteStop();
		}

		/// <summary>
		/// Writes the full list page: the normal-group table always, and the community-group table
		/// only when community support is on. Each table is followed by its script that hides
		/// deleted rows.
		/// </summary>
		private static void List()
		{
			CEditableTable tableUserGroups = null;
			CEditableTable tableCommunityGroups = null;
			
			g.Response.Write(@"
		<p class=""headline"">");
			g.Response.Write(g.FB_GROUPS);
			g.Response.Write(@"</p>
		<p style=""width:700px;"">");
			g.Response.Write(g.FB_GROUP_MANAGE_GROUPS_INSTRUCTIONS);
			g.Response.Write(@"</p>
		<table><tr><td>
			");
			g.Response.Write(TableTitle(g.FB_GROUP_NORMAL_GROUPS));
			g.Response.Write(@"
			");
			tableUserGroups = GroupTable(false);
			g.Response.Write(@"
			");
			g.Response.Write(tableUserGroups.RenderHtml());
			g.Response.Write(@"
			");
			g.Response.Write(ShowDeletedGroupsFunction(tableUserGroups));
			g.Response.Write(@"
			");
			if (g.g_config.fCommunity) {
				g.Response.Write(@"
				<br /><br />
				");
				g.Response.Write(TableTitle(g.FB_GROUP_COMMUNITY_GROUPS));
				g.Response.Write(@"
				");
				tableCommunityGroups = GroupTable(true);
				g.Response.Write(@"
				");
				g.Response.Write(tableCommunityGroups.RenderHtml());
				g.Response.Write(@"
				");
				g.Response.Write(ShowDeletedGroupsFunction(tableCommunityGroups));
				g.Response.Write(@"
			");
			}
			g.Response.Write(@"
		</tr></td></table>
		");
		}

		/// <summary>
		/// Wraps a caption in a bold div; the caption passes through UnicodeClean before it is
		/// placed in HTML.
		/// </summary>
		internal static string TableTitle(string s) 
		{
			string sReturn = null;
	
			sReturn = Wasabi.Runtime.Strings.FormatString(@"<div style=""margin-bottom:4px;""><b>{0}</b></div>",
					g.UnicodeClean(s));
			return sReturn;
		}

		/// <summary>
		/// Fragment only: if the group fails to load, the ala-carte wrapper is written with nothing
		/// inside.
		/// </summary>
		private static void ListMembers(int ixPermissionGroup,
								 int ixEditedMember)
		{
			CPermissionGroup permgroup = null;

			g.AlaCarteStart();
			permgroup = new CPermissionGroup();
			if (permgroup.Load(ixPermissionGroup)) {
				g.Response.Write(MembersTable(permgroup).RenderXml(
						Wasabi.Runtime.Conversion.CStr(ixEditedMember)));
			}
			g.AlaCarteStop();
		}


		/// <summary>
		/// The edited domain is handed straight to RenderXml as the key of the changed row, since
		/// wildcard rows are keyed by domain text.
		/// </summary>
		private static void ListWildcards(int ixPermissionGroup,
								 string sEditedDomain)
		{
			CPermissionGroup permgroup = null;

			g.AlaCarteStart();
			permgroup = new CPermissionGroup();
			if (permgroup.Load(ixPermissionGroup)) {
				g.Response.Write(WildcardsTable(permgroup).RenderXml(
						sEditedDomain));
			}
			g.AlaCarteStop();
		}
		#endregion
		
		#region "CEditableTable Generation"
		/// <summary>
		/// Builds the editable table for normal or community groups. Rows are keyed by group index,
		/// and a create dialog and a delete dialog share the table's id. The footer offers the
		/// new-group icon and link, which open the create dialog for Ajax clients and follow
		/// CreateUrl otherwise.
		/// </summary>
		private static CEditableTable GroupTable(bool fCommunity) 
		{
			string sId = null;
			Wasabi.Runtime.Functional.Sub<CEditableTableCell,string> setCellWidth = null;
			CEditableTable table = null;
			CDialogTemplate dlgDelete = null;
			CDialogTemplate dlgCreate = null;
			CPermissionGroup permgroup = null;
			bool fVisibleDeletedItems = false;
			CEditableTable CEditableTable_ReturnValue = null;
			
			// bool concatenates as "True" or "False", giving ids "GroupTableTrue" and
			// "GroupTableFalse". CreateErrorAlaCarte rebuilds the same id so its XML targets the
			// same table.
			sId = "GroupTable" + fCommunity;
			setCellWidth = (cell, sWidth) => { cell.sWidth = sWidth; };

			table = new CEditableTable(sId);
			table.sWidth = "100%";
			// The three fixed widths cover the edit icon, delete icon and name columns; notes take
			// the remaining width.
			setCellWidth(table.Header.AddCell(g.FB_EDIT, null), "25px");
			setCellWidth(table.Header.AddCell(g.FB_DELETE, null), "42px");
			setCellWidth(table.Header.AddCell(g.FB_NAME, null), "240px");
			table.Header.AddCell(g.FB_NOTES, null);
			
			/*
				Dialog templates
			*/
			dlgDelete = new CDialogTemplate();
			// The delete template is filled per row inside the loop below. The create template is
			// built from an empty group, so its fields start blank.
			dlgDelete.Template = DialogDelete(true, sId, fCommunity);
			table.AddDialogTemplate("delete", dlgDelete);

			dlgCreate = new CDialogTemplate();
			dlgCreate.Template = DialogCreate(true, sId, fCommunity, "", new CPermissionGroup());
			table.AddDialogTemplate("create", dlgCreate);

			/*
				Body
			*/
			permgroup = new CPermissionGroup();
			// Sorting by fDeleted first puts groups with fDeleted 0 before deleted ones, each run
			// ordered by name. Only groups whose fCommunity matches the requested flag are listed.
			permgroup.ListNow(true, "PermissionGroup.fDeleted, PermissionGroup.sName", 
				"fCommunity = " + g.IntFromBool(fCommunity));
			
			fVisibleDeletedItems = false;
			while(permgroup.MoveNext()) {
				// Notes whether any deleted group was listed, so the show-deleted row is added
				// only when it has something to reveal.
				if (permgroup.fDeleted) { fVisibleDeletedItems = true; }
				dlgDelete.AddTemplateData(Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup),
					DialogDeleteData(permgroup));
				table.Body.Rows.Add(GroupTableRow(permgroup, sId));
			}
			// The toggle row goes last, below the deleted rows that follow the live ones in sort
			// order.
			if (fVisibleDeletedItems) { table.Body.Rows.Add(ShowDeletedGroupsRow(table)); }

			/*
				Footer
			*/
			table.Footer.AddCellWithColspan(   
				CEditableTable.LinkShowDialogNewIcon(sId, "create", Wasabi.Runtime.Conversion.CStr(0), CreateUrl(fCommunity))
				+ CEditableTable.LinkShowDialog(sId, "create", Wasabi.Runtime.Conversion.CStr(0),
					CreateUrl(fCommunity), g.FB_NEW_GROUP),
				table.Header.Cells.Count);
	
			CEditableTable_ReturnValue = table;
			return CEditableTable_ReturnValue;
		}

		/// <summary>
		/// Emits a script that hides the table's deleted rows and shows the toggle row, runs it at
		/// once, and defines it under the table's refresh callback name.
		/// </summary>
		private static string ShowDeletedGroupsFunction(CEditableTable table)
		{
			string sReturnValue = null;
			
			// {0} is the table id and {1} the callback name. Doubled braces are literal braces in
			// the format string. While hideRows{id} stays true, each call re-hides deleted rows.
			string sFormat = @" <script> var hideRows{0} = true; function {1}(){{ if(hideRows{0}) {{ $('#container{0} .DeletedRow').hide(); $('#{0}_ShowDeletedGroupsRow').show().css('background', '#FBFBFB'); }} }} {1}(); </script> ";
			sReturnValue = Wasabi.Runtime.Strings.FormatString(sFormat, table.sId, table.RefreshJsCallBackName);

			return sReturnValue;
		}

		private static CEditableTableRow ShowDeletedGroupsRow(CEditableTable table)
		{
			string sContents = null;
			CEditableTableRow rowRet = null;
			CEditableTableRow row = null;
			CEditableTableRow CEditableTableRow_ReturnValue = null;
			// Clicking sets hideRows{id} to false, so later callback runs leave the deleted rows
			// visible. It then shows those rows and hides this link's row.
			sContents = Wasabi.Runtime.Strings.FormatString(@"<a href=""javascript:void 0"" onclick=""hideRows{0} = false;$('#container{0} .DeletedRow').show();$('#{0}_ShowDeletedGroupsRow').hide();return false;"">{1}</a>", 
					table.sId, g.FB_DISPLAY_DELETED_GROUPS);
			 
			rowRet = row = new CEditableTableRow("ShowDeletedGroupsRow");
			row.AddCellWithColspan(Wasabi.Runtime.Strings.FormatString(@"<div style=""background-color:#FBFBFB;"">{0}</div>", sContents),
					table.Header.Cells.Count);
			// The row starts hidden; the script from ShowDeletedGroupsFunction reveals it when it
			// hides the deleted rows.
			row.sCssClass = "noDisplay";
			CEditableTableRow_ReturnValue = rowRet;
			return CEditableTableRow_ReturnValue;
		}

		/// <summary>
		/// Builds one row per group, keyed by its index. Icons differ for deleted and live groups,
		/// and the name links to the edit page.
		/// </summary>
		private static CEditableTableRow GroupTableRow(CPermissionGroup permgroup,
					 string sTableName)
		{
			CEditableTableRow reverse = null;
			CEditableTableRow row = null;
			CEditableTableRow CEditableTableRow_ReturnValue = null;
			
			reverse = new CEditableTableRow(Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup));
			row = reverse;

			row.AddCell(g.Response.PictureOf<string, string>(g.EditIcon,
														   g.HtmlAttributeEncode(EditUrl(permgroup.ixPermissionGroup))
					, null), "iconColumn");
			// A deleted group gets a DeletedRow class, which the show/hide script targets. Its
			// undelete icon submits the protected action URL directly, with no confirmation
			// dialog.
			if (permgroup.fDeleted) {
				row.sCssClass = "DeletedRow";
				row.AddCell(CEditableTable.LinkSubmitRequest(sTableName, 
					UndeleteUrl(permgroup.ixPermissionGroup, permgroup.fCommunity),
					Icons.UndeleteIcon()),
					"iconColumn");
			} else {
				row.AddCell(CEditableTable.LinkShowDialog(sTableName, "delete",
					Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup),
					DeleteUrl(permgroup.ixPermissionGroup),
					Icons.DeleteIcon()),
					"iconColumn");
			}
			// Both the href and the name are encoded for HTML: the URL as an attribute, the name
			// through UnicodeClean.
			row.AddCell(Wasabi.Runtime.Strings.FormatString(@"<a href=""{0}"">{1}</a>",
					g.HtmlAttributeEncode(EditUrl(permgroup.ixPermissionGroup)),
					g.UnicodeClean(permgroup.sName)),
				null);
			row.AddCell(g.UnicodeClean(permgroup.sNotes), null);
			CEditableTableRow_ReturnValue = reverse;
			return CEditableTableRow_ReturnValue;
		}
		#endregion
		
		#region Dialog generation
		/// <summary>
		/// Joins the same hidden inputs that Dialog adds as items into one space-separated string,
		/// used to build raw inline forms.
		/// </summary>
		private static string HiddenInputString(bool fAlaCartePost,
							 string sAction,
							 bool fCommunity)
		{
			string sReturnValue = null;
		
			sReturnValue = Wasabi.Runtime.Strings.Join(ActionHiddenInputs(fAlaCartePost,
						sAction, fCommunity), " ");
			return sReturnValue;
		}
		
		/// <summary>
		/// These six hidden inputs route a post to the PRE handler with its action token, name the
		/// action, and carry the ala-carte and community flags as 0 or 1.
		/// </summary>
		private static string[] ActionHiddenInputs(bool fAlaCartePost,
							 string sAction,
							 bool fCommunity) 
		{
			string[] stringsReturnValue = null;
 
			stringsReturnValue = new string[]{Forms.HiddenInput("pre", PRE),
				Forms.HiddenInput("sActionToken", g.ActionToken(PRE)),
				Forms.HiddenInput("pg", PG),
				Forms.HiddenInput(KEY_ACTION, sAction),
				Forms.HiddenInput("fAlaCarte", Wasabi.Runtime.Conversion.CStr(g.IntFromBool(
					fAlaCartePost))),
				Forms.HiddenInput("fCommunity", Wasabi.Runtime.Conversion.CStr(
					g.IntFromBool(fCommunity)))};
		 
			return stringsReturnValue;
		}
		
		/// <summary>
		/// Returns a two-column dialog that already holds the six hidden action inputs. Every
		/// dialog builder below starts from this and then adds a title and fields.
		/// </summary>
		private static CDialog Dialog(bool fAlaCartePost, 
							 string sAction,
							 bool fCommunity)
		{
			CDialog dialogReturn = null;
			CDialog dialog = null;
			CDialog Dialog_ReturnValue = null;
			
			dialogReturn = dialog = new CDoubleColumnDialog();
			foreach(string s in ActionHiddenInputs(fAlaCartePost, sAction, fCommunity))
				dialog.Items.Add(CDialogItem.HiddenItem(s));

			Dialog_ReturnValue = dialogReturn;
			return Dialog_ReturnValue;
		}
		#endregion

		#region Create
		/*
			Create an inline dialog below table for non-JS browsers
		*/
		private static void Create(bool fCommunity, string sErrName)
		{
			// Fills the form from any posted name and notes, so a failed create shows what the
			// user typed next to the error.
			CPermissionGroup permgroup = null;
			
			permgroup = new CPermissionGroup();
			SetFromRequest(permgroup);
			
			g.Response.Write(@"
		<form method=""post"" action=""default.asp"">
			");
			g.Response.Write(DialogCreate(false, "", fCommunity, sErrName, permgroup).RenderHtml());
			g.Response.Write(@"
		</form>
		");
		}

		/*
			Create a error-only response showing inline/Ajax inline dialog with error
		*/
		private static void CreateErrorAlaCarte(bool fCommunity,
				string sErrName)
		{
			// Re-renders only the create dialog, with the posted values and the name error, as XML
			// for the ala-carte caller.
			CPermissionGroup permgroup = null;
			
			permgroup = new CPermissionGroup();
			SetFromRequest(permgroup);
			
			g.AlaCarteStart();
			g.Response.Write(DialogCreate(true, "GroupTable" + fCommunity, 
							 fCommunity, sErrName, permgroup).RenderXml());
			g.AlaCarteStop();
		}

		/*
			Create dialog for creating new group
		*/
		private static CDialog DialogCreate(bool fAlaCarte,
							 string sTableName,
							 bool fCommunity,
							 string sErrName,
							 CPermissionGroup permgroup)
		{
			// Adds the name field with its error, the notes textarea, and OK/Cancel buttons bound
			// to the given table. sTableName is "" for the non-JavaScript form.
			CDialog dialogRet = null;
			CDialog dialog = null;
			CDialog CDialog_ReturnValue = null;
			
			dialogRet = dialog = Dialog(fAlaCarte, ACTION_CREATE, fCommunity);

			dialog.sTitle = g.FB_NEW_GROUP;
			dialog.Items.Add(DialogItemName(permgroup.sName, sErrName, null));
			dialog.Items.Add(new CDialogItem(Forms.TextareaInput("sNotes", 
					permgroup.sNotes), g.FB_NOTES));
			dialog.Items.Add(CEditableTable.DialogItemOkCancel(sTableName, "OK"));
	
			CDialog_ReturnValue = dialogRet;
			return CDialog_ReturnValue;
		}

		
		/// <summary>
		/// Returns the new group's index after a successful commit, or 0 when Commit fails.
		/// HandlePre uses 0 as its "nothing created" signal.
		/// </summary>
		private static int CreateFromRequest() 
		{
			CPermissionGroup permgroup = null;
			int ret = 0;
			
			permgroup = new CPermissionGroup();
			SetFromRequest(permgroup);
			// The community flag is set only on create. EditFromRequest never changes it.
			permgroup.fCommunity = g.BoolRequest("fCommunity");
			
			if (permgroup.Commit()) {
				ret = permgroup.ixPermissionGroup;
			} else {
				ret = 0;
			}
			
			return ret;
		}
		#endregion
		
		#region Edit
		/// <summary>
		/// Returns false both when the group cannot be loaded and when the commit fails. HandlePre
		/// treats the two cases the same way.
		/// </summary>
		private static bool EditFromRequest() 
		{
			CPermissionGroup permgroup = null;
			bool boolRet = false;
			
			permgroup = new CPermissionGroup();
			if (!permgroup.Load(g.IntRequest("ixPermissionGroup"))) {
				boolRet = false;
			} else {
				SetFromRequest(permgroup);
				boolRet = permgroup.Commit();
			}
			
			return boolRet;
		}
		
		/// <summary>
		/// Overwrites only the fields present in the request, so a post without sNotes keeps the
		/// loaded notes.
		/// </summary>
		private static void SetFromRequest(CPermissionGroup permgroup)
		{
			if (g.Request["sName"] != null) {
				// Example: a posted "  Ops  " becomes "Ops". Names longer than 255 characters
				// after trimming are cut to their first 255.
				permgroup.sName = Wasabi.Runtime.Strings.Left(Wasabi.Runtime.Strings.Trim(g.Request["sName"]), 255);
			}
			if (g.Request["sNotes"] != null) {
				permgroup.sNotes = Wasabi.Runtime.Strings.Trim(g.Request["sNotes"]);
			}
		}

		/*
			Edit
		*/
		private static void Edit(int ixPermissionGroup, string sErrName)
		{
			// Writes the full edit form. If the group cannot be loaded, the list is shown instead.
			CPermissionGroup permgroup = null;

			permgroup = new CPermissionGroup();
			if (!permgroup.Load(ixPermissionGroup)) {
				// if the group can't be loaded, just do List
				List();
				return;
			}
			
			g.Response.Write(@"
		<form method=""post"" action=""default.asp"">
			");
			g.Response.Write(DialogEdit(permgroup, sErrName).RenderHtml());
			g.Response.Write(@"
		</form>
		");
		}

		/// <summary>
		/// Returns one HTML line naming every non-deleted section of the given kind that uses the
		/// group, each linked to its edit page. It returns "" when none do.
		/// </summary>
		private static string ListSectionUse(ACLSection aclSect, int ixPermissionGroup)
		{
			string sListFormat = null;
			string sListItemFormat = null;
			
			string sReturnValue = null;
			CSelectQuery query = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;		
			ArrayList rgsNames = null;
			ArrayList rgixSections = null;
			string[] rgs = null;
			int[] rgix = null;
			string[] rgsFormatted = null;
			int iint = 0;
			int ifintUpperBound = 0;
			int ifintStep = 0;
			string sSinglenames = null;
		

			// {0} is the list page and {1} the localized heading. This header becomes the line's
			// prefix once the switch has filled it in.
			sListFormat = @"<a href=""default.asp?pg={0}""><b>{1}:</b></a>";
		 
			query = g.GetPermissionManager().GetSectionsForGroupQuery(aclSect,
					 ixPermissionGroup, 1);
			// Filters on the section table's own fDeleted column, named from aclSect, so deleted
			// projects, wikis or discussion groups are skipped.
			query.AddWhere(Wasabi.Runtime.Strings.FormatString("{0}.fDeleted = 0", g.NameFromACLSection(aclSect)));
			switch(aclSect) {
				case ACLSection.Project:
					query.AddSelect("Project.sProject As sName");
					query.AddSelect("Project.ixProject As ixSection");
					sReturnValue = Wasabi.Runtime.Strings.FormatString(sListFormat, "pgProjects", g.FB_PROJECTS);
					sListItemFormat = @"<a href=""default.asp?pg=pgEditProject&ixProject={0}"">{1}</a>";
					break;
				case ACLSection.DiscussGroup:
					query.AddSelect("DiscussGroup.sFullName As sName");
					query.AddSelect("DiscussGroup.ixDiscussGroup As ixSection");
					sReturnValue = Wasabi.Runtime.Strings.FormatString(sListFormat, "pgDiscussGroups", g.FB_DISCUSSION_GROUPS);
					sListItemFormat = @"<a href=""default.asp?pg=pgDiscussGroup&ixDiscussGroup={0}"">{1}</a>";
					break;
				case ACLSection.Wiki:
					query.AddSelect("Wiki.sWiki As sName");
					query.AddSelect("Wiki.ixWiki As ixSection");
					sReturnValue = Wasabi.Runtime.Strings.FormatString(sListFormat, "pgListWikis", g.FB_WIKIS);
					sListItemFormat = @"<a href=""default.asp?pg=pgEditWiki&ixWiki={0}"">{1}</a>";
					break;
			}

			rs = query.GetCommand().Execute();
			rgsNames = new ArrayList();
			rgixSections = new ArrayList();
			// Copies names and indexes into parallel lists in the same order, mapping nulls to ""
			// and 0. The recordset is then closed.
			while(!(rs.EOF)) {
				rgsNames.Add(g.NullToBlank(rs["sName"]));
				rgixSections.Add(g.NullToZero(rs["ixSection"]));
				rs.MoveNext();
			}
			g.CloseRS(ref rs);

			if (rgsNames.Count == 0) {
				sSinglenames = "";
			} else {
				rgs = Arrays.ArrayFromICollectionString(rgsNames);
				rgix = Arrays.ArrayFromICollectionInt32(rgixSections);
				// UBound plus one is the element count: three names give UBound 2 and an array of
				// 3.
				rgsFormatted = new string[Wasabi.Runtime.Information.UBound(rgs) + 1];
				for(
					iint = 0, ifintUpperBound = Wasabi.Runtime.Information.UBound(rgs), ifintStep = 1;
					iint <= ifintUpperBound;
					 iint = iint + ifintStep) {
					rgsFormatted[iint] = Wasabi.Runtime.Strings.FormatString(sListItemFormat,
						rgix[iint], g.UnicodeClean(rgs[iint]));
				}
				// Example: projects 3 "Alpha" and 7 "Beta" give the Projects header, a space, two
				// links joined by ", ", and a closing <br/>.
				sSinglenames = sReturnValue + " " + Wasabi.Runtime.Strings.Join(rgsFormatted, ", ") + "<br/>";
			}
			
			return sSinglenames;
		}

		/// <summary>
		/// Builds the edit dialog: name, notes, the members table, the wildcards table for
		/// community groups, and the "used by" lines. It posts as a plain form, never ala-carte.
		/// </summary>
		private static CDialog DialogEdit(CPermissionGroup permgroup, string sErrName)
		{
			CDialog dialogRet = null;
			CDialog dialog = null;
			Hashtable dictAttr = null;
			string sUsedBy = null;
			CDialog CDialog_ReturnValue = null;

			dialogRet = dialog = Dialog(false, ACTION_EDIT, permgroup.fCommunity);
			dialog.sTitle = Wasabi.Runtime.Strings.FormatString("{0} {1}", g.FB_EDIT, g.UnicodeClean(permgroup.sName));
			dialog.sWidth = "700px";

			// This hidden sView makes a failed edit post render the Edit view again. HandlePre
			// does not set a view for that case.
			dialog.Items.Add(CDialogItem.HiddenInput(KEY_VIEW, VIEW_EDIT));
			dialog.Items.Add(CDialogItem.HiddenInput("ixPermissionGroup",
					Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup)));
			dictAttr = new Hashtable();
			dictAttr["style"] = "width:400px;";
			
			// Runs after loading, so posted values replace stored ones when the form is
			// redisplayed after an error.
			SetFromRequest(permgroup);
			dialog.Items.Add(DialogItemName(permgroup.sName, sErrName, dictAttr));
			dialog.Items.Add(new CDialogItem(Forms.TextareaInput("sNotes", 
						permgroup.sNotes, null, dictAttr), g.FB_NOTES));
			dialog.Items.Add(new CDialogItem(MembersTable(permgroup).RenderHtml(), g.FB_USERS, null));
			// Only community groups can hold wildcard domain members, so only they get the
			// wildcards table.
			if (permgroup.fCommunity) {
				dialog.Items.Add(new CDialogItem(WildcardsTable(permgroup).RenderHtml(), g.FB_WILDCARDS, g.FB_GROUP_WILDCARD_INSTRUCTIONS));
			}

			/*
				In Use By
			*/
			sUsedBy += ListSectionUse(ACLSection.Project, permgroup.ixPermissionGroup);
			sUsedBy += ListSectionUse(ACLSection.Wiki, permgroup.ixPermissionGroup);
			sUsedBy += ListSectionUse(ACLSection.DiscussGroup, permgroup.ixPermissionGroup);
			// sUsedBy started as null; string + treats null as empty, so it is "" here when all
			// three sections return "".
			if (sUsedBy == "") {
				// The not-used message gets the projects, wikis and discussion-group list URLs,
				// passed through InsertURL one after another.
				sUsedBy = g.InsertURL(g.FB_GROUP_NOT_USED, "default.asp?pg=pgProjects");
				sUsedBy = g.InsertURL(sUsedBy, "default.asp?pg=pgListWikis");
				sUsedBy = g.InsertURL(sUsedBy, "default.asp?pg=pgDiscussGroups");
			}
			sUsedBy = Wasabi.Runtime.Strings.FormatString("<div style=\"margin-top:3px;\">{0}</div>", sUsedBy);
			dialog.Items.Add(new CDialogItem(sUsedBy, Wasabi.Runtime.Strings.FormatString("<nobr>{0}</nobr>", g.FB_USED_BY), null));
			
			dialog.Items.Add(new CDialogItem(Forms.SubmitOkCancel("OK"), null, null));
			CDialog_ReturnValue = dialogRet;
			return CDialog_ReturnValue;
		}

		/// <summary>
		/// Builds the name text input with the fixed id "idGroupName". dictAttrInit supplies extra
		/// attributes such as a style.
		/// </summary>
		private static CDialogItem DialogItemName(string sName, string sErrName,
				 [Optional] IDictionary dictAttrInit)
		{
			Hashtable dictAttr = null;
			string sId = null;
			CDialogItem dialogRet = null;
			CDialogItem dialog = null;
			CDialogItem CDialogItem_ReturnValue = null;
	 
			dictAttr = g.CopyIDictionary(dictAttrInit);
			dialogRet = dialog = new CDialogItem();
			sId = "idGroupName";
			dictAttr["id"] = sId;
			dialog.sLabel = g.FB_NAME;
			dialog.sErrorMessage = sErrName;
			// The error class is set only when an error message exists, so a clean form shows no
			// error styling.
			if (!g.IsNothingOrEmpty(sErrName)) {
				dialog.sErrorClass = "dialog-item-error";
			}
			dialog.sContent = Forms.TextInput("sName", sName, dictAttr);
			CDialogItem_ReturnValue = dialogRet;
			return CDialogItem_ReturnValue;
		}
		#endregion

		#region Wildcards
		/// <summary>
		/// Builds the table of a group's wildcard domains, with rows keyed by domain text. It holds
		/// add and remove dialog templates, and an inline add form that posts ala-carte so the
		/// reply is this table's XML.
		/// </summary>
		private static CEditableTable WildcardsTable(CPermissionGroup permgroup) 
		{
			CEditableTable tableRet = null;
			CEditableTable table = null;
			CDialogTemplate dlgRemoveWildcard = null;
			CDialogTemplate dlgAddWildcard = null;
			String sWildcard = null;
			IEnumerator rge = null;
			Hashtable dictData = null;
			string sAddForm = null;
			CEditableTable CEditableTable_ReturnValue = null;
			
			tableRet = table = new CEditableTable("WildcardsTable");
			table.Header.AddCell(g.FB_REMOVE, null);
			table.Header.AddCell(g.FB_WILDCARD, null);
			
			dlgAddWildcard = new CDialogTemplate();
			dlgAddWildcard.Template = DialogAddWildcard(true, permgroup);
			table.AddDialogTemplate("addwildcard", dlgAddWildcard);
			
			dlgRemoveWildcard = new CDialogTemplate();
			dlgRemoveWildcard.Template = DialogRemoveWildcard(true, permgroup);
			table.AddDialogTemplate("removewildcard", dlgRemoveWildcard);
			
			// Each domain gets a row and a matching entry in the remove template, keyed by the
			// same domain, so the row's link can find its data.
			rge = permgroup.rgwildcardMember.GetEnumerator();
			while(rge.MoveNext()) {
				sWildcard = (String) rge.Current;
				table.Body.Rows.Add(WildcardTableRow(permgroup, sWildcard));
				dlgRemoveWildcard.AddTemplateData(sWildcard,
						DialogRemoveWildcardData(permgroup, sWildcard));
			}
			
			// The footer's adder links open the inline form "addwildcardform" for script clients,
			// or follow AddWildcardUrl to the non-JavaScript dialog.
			table.Footer.AddCellWithColspan(
					InlineAdderLinks("WildcardsTable", 
							 AddWildcardUrl(permgroup.ixPermissionGroup),
							 g.FB_GROUP_ADD_WILDCARD,
							 "addwildcardform"),
					table.Header.Cells.Count);
			
			// Add the inline form that goes inside the inline dialog
			dictData = new Hashtable();
			// The input is named sWildcard, so GetDomainFromRequest reads it when no sDomain is
			// posted. The user types "*@example.com" and the domain is taken from that.
			dictData["style"] = "width:154px;";
			sAddForm = Forms.TextInput("sWildcard", "", dictData);
	
			// View ListWildcards and ala-carte true make HandlePg answer the inline post with the
			// wildcards table as XML.
			sAddForm += HiddenInputString(true, 
							 ACTION_ADD_WILDCARD,
							 permgroup.fCommunity) + 
							 Forms.HiddenInput(KEY_VIEW,
											VIEW_LIST_WILDCARDS) +
							 Forms.HiddenInput("ixPermissionGroup",
											Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup));
			table.AddInlineForm("addwildcardform", sAddForm);

			CEditableTable_ReturnValue = tableRet;
			return CEditableTable_ReturnValue;
		}
		
		private static CEditableTableRow WildcardTableRow(CPermissionGroup permgroup,
							 string sDomain)
		{
			CEditableTableRow reverse = null;
			CEditableTableRow row = null;
			CEditableTableRow CEditableTableRow_ReturnValue = null;
			
			reverse = new CEditableTableRow(sDomain);
			row = reverse;
			row.AddCell(
				CEditableTable.LinkShowDialog("WildcardsTable", 
					"removewildcard", sDomain,
					RemoveWildcardUrl(permgroup.ixPermissionGroup, sDomain),
				Icons.DeleteIcon()), null);
			row.AddCell(g.UnicodeClean(Wasabi.Runtime.Strings.FormatString("*@{0}", sDomain)), null);
			CEditableTableRow_ReturnValue = reverse;
			return CEditableTableRow_ReturnValue;
		}
		#endregion

		#region Members
		/// <summary>
		/// Builds the members table, with one row per member keyed by person index. It holds add
		/// and remove dialog templates. The footer offers an inline add form, or a note that no one
		/// is left to add.
		/// </summary>
		private static CEditableTable MembersTable(CPermissionGroup permgroup) 
		{
			CEditableTable tableRet = null;
			CEditableTable table = null;
			CDialogTemplate dlgRemoveMember = null;
			CDialogTemplate dlgAddMember = null;
			CPerson person = null;
			IEnumerator rge = null;
			Hashtable dictData = null;
			CPerson[] rgpers = null;
			string[] rgsText = null;
			string[] rgsValue = null;
			Hashtable attrs = null;
			string sAddForm = null;
			CEditableTable CEditableTable_ReturnValue = null;
			
			tableRet = table = new CEditableTable("MembersTable");
			table.Header.AddCell(g.FB_REMOVE, null);
			table.Header.AddCell(g.FB_NAME, null);
			
			dlgAddMember = new CDialogTemplate();
			dlgAddMember.Template = DialogAddMember(true, permgroup);
			table.AddDialogTemplate("addmember", dlgAddMember);
			
			dlgRemoveMember = new CDialogTemplate();
			dlgRemoveMember.Template = DialogRemoveMember(true, permgroup);
			table.AddDialogTemplate("removemember", dlgRemoveMember);
			
			rge = permgroup.rgpersonMember.GetEnumerator();
			while(rge.MoveNext()) {
				person = (CPerson) rge.Current;
				table.Body.Rows.Add(MemberTableRow(permgroup, person));
				dictData = DialogRemoveMemberData(permgroup, person);
				dlgRemoveMember.AddTemplateData(
													  Wasabi.Runtime.Conversion.CStr(person.ixPerson),
													  dictData);
			}

			// The two mappings are passed to SelectInput in the same argument order as in
			// DialogAddMember: full names first, indexes last.
			rgpers = MemberAddList(permgroup);
			rgsText = Core.Arrays.MapCPersonToString(rgpers, 
				(pers) => { return Wasabi.Runtime.Conversion.CStr(pers.ixPerson); } );
			rgsValue = Core.Arrays.MapCPersonToString(rgpers,
				(pers) => { return pers.sFullName; } );
			attrs = new Hashtable();
			attrs["style"] = "width:154px;";
			// UBound of an empty array is -1, so this branch runs only when at least one eligible
			// person is not yet a member.
			if (Wasabi.Runtime.Information.UBound(rgpers) != -1) { // if there are members to add
				table.Footer.AddCellWithColspan(InlineAdderLinks("MembersTable", 
					AddMemberUrl(permgroup.ixPermissionGroup),
					g.FB_GROUP_ADD_MEMBER, 
					"addmemberform"),
					table.Header.Cells.Count);
	
				sAddForm = Forms.SelectInput("ixPerson", rgsValue, null,
					rgsText, attrs);
		
				sAddForm += HiddenInputString(true,
									 ACTION_ADD_MEMBER,
									 permgroup.fCommunity) + 
									 Forms.HiddenInput(KEY_VIEW,
													VIEW_LIST_MEMBERS) +
									 Forms.HiddenInput("ixPermissionGroup",
													Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup));
				table.AddInlineForm("addmemberform", sAddForm);
			} else {
				// When everyone eligible is already a member, no add link or inline form is
				// registered.
				table.Footer.AddCellWithColspan(g.FB_GROUP_NO_MORE_USERS,
								table.Header.Cells.Count);
			}
			
			CEditableTable_ReturnValue = tableRet;
			return CEditableTable_ReturnValue;
		}

		/// <summary>
		/// Returns an icon link and a text link that share one id and open the same inline form,
		/// followed by an empty hidden error div for script messages.
		/// </summary>
		private static string InlineAdderLinks(string sTableName,
				string sUrl, string sText, string sInlineFormId)
		{
			string sLinkIconId = null;
			string sLinkIconText = null;
			string sLinkText = null;
			string stringRet = null;
			string sReturnValue = null;

			sLinkIconId = sTableName + "AdderLink";
			sLinkIconText = CEditableTable.LinkInlineAdder(sTableName,
					sUrl, g.NewIconOnly(null), sLinkIconId, sInlineFormId);
			sLinkText = CEditableTable.LinkInlineAdder(sTableName,
					sUrl, sText, sLinkIconId, sInlineFormId);

			// Add a div that can be populated with errors/status w/ JS

			stringRet = Wasabi.Runtime.Strings.FormatString(@"<nobr><div style=""width:200px;""id=""{0}"">{1} {2}</div></nobr>",
							 g.HtmlAttributeEncode(sLinkIconId), sLinkIconText, sLinkText);
			// The error div's id is the link id plus "_error". For "MembersTable" the ids are
			// "MembersTableAdderLink" and "MembersTableAdderLink_error".
			stringRet += Wasabi.Runtime.Strings.FormatString(@"<div class=""error"" style=""display:none;"" id=""{0}_error""></div>",
							 g.HtmlAttributeEncode(sLinkIconId));
			sReturnValue = stringRet;
			return sReturnValue;
		}

		/// <summary>
		/// The row key and the remove template key are both the person index as text, which ties
		/// the delete icon to its data.
		/// </summary>
		private static CEditableTableRow MemberTableRow(CPermissionGroup permgroup,
					 CPerson person)
		{
			CEditableTableRow rowRet = null;
			CEditableTableRow row = null;
			CEditableTableRow CEditableTableRow_ReturnValue = null;
			
			rowRet = row = new CEditableTableRow(Wasabi.Runtime.Conversion.CStr(person.ixPerson));
			row.AddCell(CEditableTable.LinkShowDialog("MembersTable", "removemember",
				Wasabi.Runtime.Conversion.CStr(person.ixPerson),
				RemoveMemberUrl(permgroup.ixPermissionGroup, person.ixPerson),
				Icons.DeleteIcon()), null);
			row.AddCell(g.UnicodeClean(person.sFullName), null);
			CEditableTableRow_ReturnValue = rowRet;
			return CEditableTableRow_ReturnValue;
		}

		/*
		 * Dialog for adding a member
		 */
		private static CDialog DialogAddMember(bool fAlaCartePost, CPermissionGroup permgroup)
		{
			// The person list is queried each time the dialog is built, so it reflects current
			// membership.
			CPerson[] rgpers = null;
			string[] rgsValues = null;
			string[] rgsDisplay = null;
			CDialog dialog = null;
			CDialog dialogReturn = null;
			CDialog CDialog_ReturnValue = null;
			
			rgpers = MemberAddList(permgroup);
			rgsValues = Core.Arrays.MapCPersonToString(rgpers,
				(person) => { return Wasabi.Runtime.Conversion.CStr(person.ixPerson); } );
			rgsDisplay = Core.Arrays.MapCPersonToString(rgpers,
				(person) => { return person.sFullName; } );

			dialogReturn = dialog = Dialog(fAlaCartePost, ACTION_ADD_MEMBER,
							 permgroup.fCommunity);
			dialog.sTitle = g.FB_GROUP_ADD_MEMBER_TO_GROUP;
			dialog.Items.Add(CDialogItem.HiddenInput("ixPermissionGroup",
							 Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup)));
			dialog.Items.Add(CDialogItem.HiddenInput(KEY_VIEW, VIEW_LIST_MEMBERS));
			// The select posts ixPerson, which is the single value HandlePre reads for
			// ACTION_ADD_MEMBER.
			dialog.Items.Add(new CDialogItem(Forms.SelectInput("ixPerson",
				rgsDisplay, null, rgsValues), null, null));
			dialog.Items.Add(CEditableTable.DialogItemOkCancel("MembersTable", "OK"));
			CDialog_ReturnValue = dialogReturn;
			return CDialog_ReturnValue;
		}
		
		/// <summary>
		/// Returns people with the group's community flag who are not deleted, not virtual and not
		/// yet members, ordered by full name.
		/// </summary>
		private static CPerson[] MemberAddList(CPermissionGroup permgroup)
		{
			CPersonQuery query = null;
			string[] rgsMemberIds = null;
			CPerson[] rgpersRet = null;
			
			/*
				List all people that aren't already part of this group
			*/
			query = new CPersonQuery();
			query.AddWhere("Person.fCommunity = " + g.IntFromBool(
													permgroup.fCommunity));
			query.AddWhere("Person.fDeleted = 0");
			query.AddWhere("Person.fVirtual = 0");
			query.AddOrderBy("Person.sFullName");
			
			rgsMemberIds = Core.Arrays.MapCPersonToString(permgroup.rgpersonMember,
				(person) => { return Wasabi.Runtime.Conversion.CStr(person.ixPerson); } );
			// The exclusion is added only when the group has members. Members 4 and 9 give "NOT
			// (ixPerson IN (4,9))".
			if (Wasabi.Runtime.Information.UBound(rgsMemberIds) != -1) {
				query.AddWhere("NOT (ixPerson IN (" +
					 Wasabi.Runtime.Strings.Join(rgsMemberIds, ",") +	")" + ")");
			}
			
			rgpersRet = query.ListUnsafe();
			return rgpersRet;
		}

		/*
		 * Dialog for adding a wildcard domain
		 */
		private static CDialog DialogAddWildcard(bool fAlaCartePost, CPermissionGroup permgroup)
		{
			// The text input is named sWildcard and expects the "*@domain" form that
			// GetDomainFromWildcard parses.
			CDialog dialogReturn = null;
			CDialog dialog = null;
			CDialogItem item = null;
			CDialog CDialog_ReturnValue = null;
			
			dialogReturn = dialog = Dialog(fAlaCartePost, ACTION_ADD_WILDCARD,
							 permgroup.fCommunity);
			dialog.sTitle = g.FB_GROUP_ADD_WILDCARD_TO_GROUP;
			dialog.Items.Add(CDialogItem.HiddenInput("ixPermissionGroup",
							 Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup)));
			dialog.Items.Add(CDialogItem.HiddenInput(KEY_VIEW, VIEW_LIST_WILDCARDS));
			item = new CDialogItem(Forms.TextInput("sWildcard", ""), null,
					g.FB_GROUP_WILDCARD_INSTRUCTIONS);
			// When HandlePre flagged an invalid wildcard, the message is shown on the input. This
			// is how the non-JavaScript error view displays it.
			if (g.errGroupEditor == g.FB_GROUP_INVALID_WILDCARD_ERROR) {
				item.sErrorMessage = g.errGroupEditor;
			}
			dialog.Items.Add(item);
			dialog.Items.Add(CEditableTable.DialogItemOkCancel("WildcardsTable", "OK"));

			CDialog_ReturnValue = dialogReturn;
			return CDialog_ReturnValue;
		}

		private static string GetDomainFromRequest() 
		{
			string sReturnValue = null;
			
			if (Wasabi.Runtime.Strings.Len(g.Request["sDomain"]) > 0) {
				sReturnValue = ValidateDomain(g.Request["sDomain"]);
			} else {
				sReturnValue = GetDomainFromWildcard(g.Request["sWildcard"]);
			}
			return sReturnValue;
		}
		
		/// <summary>
		/// Returns the input unchanged if it matches EMAIL_DOMAIN_PATTERN, otherwise "".
		/// </summary>
		private static string ValidateDomain(string sDomain)
		{
			Wasabi.Runtime.RegExp regex = null;
			string sReturnValue = null;
			regex = new Wasabi.Runtime.RegExp(null);
			regex.IgnoreCase = true;
			regex.Pattern = EMAIL_DOMAIN_PATTERN;
			if (regex.Test(sDomain)) {
				sReturnValue = sDomain;
			} else sReturnValue = "";
			return sReturnValue;
		}
	
		private static string GetDomainFromWildcard(string sWildcard)
		{
			string sReturnValue = null;
			
			if (Wasabi.Runtime.Strings.Left(sWildcard, 2) == "*@") {
				sReturnValue = ValidateDomain(
							 Wasabi.Runtime.Strings.Right(sWildcard,
							 Wasabi.Runtime.Strings.Len(sWildcard) - 2));
			} else sReturnValue = "";
			return sReturnValue;
		}
	
	
		/*
		 * Dialog for removing a member
		 */
		private static CDialog DialogRemoveMember(bool fAlaCartePost, CPermissionGroup permgroup)
		{
			// "{sFullName}" and "{ixPerson}" stay as placeholders. They are filled per row from
			// DialogRemoveMemberData, whose keys match.
			CDialog dialogReturn = null;
			CDialog dialog = null;
			CDialog CDialog_ReturnValue = null;
			
			dialogReturn = dialog = Dialog(fAlaCartePost, ACTION_REMOVE_MEMBER,
							 permgroup.fCommunity);
			dialog.sTitle = Wasabi.Runtime.Strings.FormatString(g.FB_GROUP_REMOVE_MEMBER_CONFIRM,
					"{sFullName}",
					g.UnicodeClean(permgroup.sName));
			dialog.Items.Add(CDialogItem.HiddenInput(KEY_VIEW, VIEW_LIST_MEMBERS));
			// The person index reaches HandlePre only through this placeholder, filled when the
			// template is rendered.
			dialog.Items.Add(CDialogItem.HiddenInput("ixPerson", "{ixPerson}"));
			dialog.Items.Add(CDialogItem.HiddenInput("ixPermissionGroup",
							 Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup)));
			dialog.Items.Add(CEditableTable.DialogItemOkCancel(
					  "MembersTable", "OK"));
			CDialog_ReturnValue = dialogReturn;
			return CDialog_ReturnValue;
		}
		
		/*
		 * Dialog for removing a wildcard domain
		 */
		private static CDialog DialogRemoveWildcard(bool fAlaCartePost, CPermissionGroup permgroup)
		{
			CDialog dialogReturn = null;
			CDialog dialog = null;
			CDialog CDialog_ReturnValue = null;
			
			dialogReturn = dialog = Dialog(fAlaCartePost, ACTION_REMOVE_WILDCARD,
							 permgroup.fCommunity);
			// The same confirmation string as for members is reused, with the "*@{sDomain}"
			// placeholder in the person slot, filled from DialogRemoveWildcardData.
			dialog.sTitle = Wasabi.Runtime.Strings.FormatString(g.FB_GROUP_REMOVE_MEMBER_CONFIRM,
					"*@{sDomain}",
					g.UnicodeClean(permgroup.sName));
			dialog.Items.Add(CDialogItem.HiddenInput(KEY_VIEW, VIEW_LIST_WILDCARDS));
			dialog.Items.Add(CDialogItem.HiddenInput("sDomain", "{sDomain}"));
			dialog.Items.Add(CDialogItem.HiddenInput("ixPermissionGroup",
							 Wasabi.Runtime.Conversion.CStr(permgroup.ixPermissionGroup)));
			dialog.Items.Add(CEditableTable.DialogItemOkCancel(
					  "WildcardsTable", "OK"));
			CDialog_ReturnValue = dialogReturn;
			return CDialog_ReturnValue;
		}
		#endregion
		
		/*
		 * DialogDelete
		 */
		private static CDialog DialogDelete(bool fAlaCartePost, string sTableName, bool fCommunity)
		{
			// The title's {sName} and the hidden {ixPermissionGroup} are filled from
			// DialogDeleteData for the chosen row, or once by DisplayNonJsDialog.
			CDialog dialogReturn = null;
			CDialog dialog = null;
			CDialog CDialog_ReturnValue = null;
			
			dialogReturn = dialog = Dialog(fAlaCartePost, ACTION_DELETE, fCommunity);

			dialog.sTitle = g.Swap1(g.FB_SURE_DELETE_GROUP, "{sName}");
			dialog.Items.Add(CEditableTable.DialogItemOkCancel(sTableName, "OK"));
			dialog.Items.Add(CDialogItem.HiddenInput("ixPermissionGroup", "{ixPermissionGroup}"));

			CDialog_ReturnValue = dialogReturn;
			return CDialog_ReturnValue;
		}
		
		/*
		 * DialogData
		 */
		 private static Hashtable DialogData(CPermissionGroup permgroup) 
		 {
			// Holds the group keys shared by all dialog data. Text values are passed through
			// UnicodeClean; the index is stored as an int.
			Hashtable dictRet = null;
			Hashtable dict = null;
			Hashtable HashtableDialogData_ReturnValue = null;
			
			dictRet = dict = new Hashtable();
			dict["ixPermissionGroup"] = permgroup.ixPermissionGroup;
			dict["sName"] = g.UnicodeClean(permgroup.sName);
			dict["sNotes"] = g.UnicodeClean(permgroup.sNotes);
			HashtableDialogData_ReturnValue = dictRet;
			return HashtableDialogData_ReturnValue;
		}
		
		private static Hashtable DialogRemoveMemberData(CPermissionGroup permgroup, CPerson person)
		{
			// Extends the group data with the person's index and cleaned full name, matching
			// DialogRemoveMember's placeholders.
			Hashtable dictRet = null;
			Hashtable dict = null;
			Hashtable HashtableDialogRemoveMemberData_ReturnValue = null;
			
			dictRet = dict = DialogData(permgroup);
			dict["ixPerson"] = person.ixPerson;
			dict["sFullName"] = g.UnicodeClean(person.sFullName);
			HashtableDialogRemoveMemberData_ReturnValue = dictRet;
			return HashtableDialogRemoveMemberData_ReturnValue;
		}
		
		private static Hashtable DialogRemoveWildcardData(CPermissionGroup permgroup,
							 string sDomain) 
		{
			// Adds the cleaned domain under sDomain, the key used by both placeholders in
			// DialogRemoveWildcard.
			Hashtable dictRet = null;
			Hashtable dict = null;
			Hashtable HashtableDialogRemoveWildcardData_ReturnValue = null;
			
			dictRet = dict = DialogData(permgroup);
			dict["sDomain"] = g.UnicodeClean(sDomain);
			HashtableDialogRemoveWildcardData_ReturnValue = dictRet;
			return HashtableDialogRemoveWildcardData_ReturnValue;
		}
		
		/*
		 * DialogDeleteData
		 */
		private static Hashtable DialogDeleteData(CPermissionGroup permgroup) 
		{
			// Delete needs only the group keys, so this returns DialogData's table as is.
			Hashtable HashtableDialogDeleteData_ReturnValue = null;
			Hashtable HashtableDialogDeleteData_ReturnValueReturn = null;
			
			HashtableDialogDeleteData_ReturnValue = DialogData(permgroup);
			HashtableDialogDeleteData_ReturnValueReturn = HashtableDialogDeleteData_ReturnValue;
			return HashtableDialogDeleteData_ReturnValueReturn;
		}

		#region Url methods
		/// <summary>
		/// Base of every URL here: "default.asp?pg=pgGroups".
		/// </summary>
		internal static string Url()
		{
			return Wasabi.Runtime.Strings.FormatString("default.asp?pg={0}", PG);
		}
		
		private static string PermissionGroupArg(int ixPermissionGroup) 
		{
			return Wasabi.Runtime.Strings.FormatString("ixPermissionGroup={0}", ixPermissionGroup);
		}

		/// <summary>
		/// Builds the same URL as EditUrl; HandlePre redirects here after member and wildcard
		/// changes.
		/// </summary>
		private static string PermissionGroupUrl(int ixPermissionGroup) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}", ViewUrl(VIEW_EDIT), PermissionGroupArg(ixPermissionGroup));
		}
		
		/// <summary>
		/// Example: ViewUrl("Edit") gives "default.asp?pg=pgGroups&amp;sView=Edit".
		/// </summary>
		private static string ViewUrl(string sView) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}={2}", Url(), KEY_VIEW, sView);
		}
		
		/// <summary>
		/// Only this builder adds the protected PRE part and sAction, so only its URLs perform an
		/// action on a GET.
		/// </summary>
		private static string ActionUrl(string sAction, int ixPermissionGroup) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}&{2}={3}&{4}",
				 Url(), 
				 g.ProtectedURLPre(PRE), 
				 KEY_ACTION, sAction,
				 PermissionGroupArg(ixPermissionGroup));
		}
	
	
		/// <summary>
		/// The literal "Create" equals VIEW_CREATE. A 0 or 1 community flag tells the create form
		/// which kind of group to make.
		/// </summary>
		private static string CreateUrl(bool fCommunity) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&fCommunity={1}", ViewUrl("Create"), g.IntFromBool(fCommunity));
		}
		
		/// <summary>
		/// Example: EditUrl(12) gives
		/// "default.asp?pg=pgGroups&amp;sView=Edit&amp;ixPermissionGroup=12".
		/// </summary>
		internal static string EditUrl(int ixPermissionGroup) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}", ViewUrl(VIEW_EDIT), PermissionGroupArg(ixPermissionGroup));
		}

		private static string AddMemberUrl(int ixPermissionGroup) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}", ViewUrl(VIEW_ADD_MEMBER), PermissionGroupArg(ixPermissionGroup));
		}
		
		/// <summary>
		/// Leads to the confirmation view, not the action, so a non-JavaScript user still confirms
		/// before removal.
		/// </summary>
		private static string RemoveMemberUrl(int ixPermissionGroup, int ixPerson) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}&ixPerson={2}",
				 ViewUrl(VIEW_CONFIRM_REMOVE_MEMBER), 
				 PermissionGroupArg(ixPermissionGroup), 
				 ixPerson);
		}

		private static string AddWildcardUrl(int ixPermissionGroup) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}", ViewUrl(VIEW_ADD_WILDCARD), PermissionGroupArg(ixPermissionGroup));
		}
		
		/// <summary>
		/// The domain is URL-encoded so its dots and hyphens pass intact as the sDomain query
		/// value.
		/// </summary>
		private static string RemoveWildcardUrl(int ixPermissionGroup, string sDomain) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}&sDomain={2}",
				 ViewUrl(VIEW_CONFIRM_REMOVE_WILDCARD), 
				 PermissionGroupArg(ixPermissionGroup), 
				 g.UrlEncode(sDomain));
		}

		private static string DeleteUrl(int ixPermissionGroup) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&{1}", ViewUrl(VIEW_DELETE), PermissionGroupArg(ixPermissionGroup));
		}
		
		/// <summary>
		/// Undelete skips confirmation: this URL carries ACTION_UNDELETE through ActionUrl, plus
		/// the community flag for the list shown afterwards.
		/// </summary>
		private static string UndeleteUrl(int ixPermissionGroup, bool fCommunity) 
		{
			return Wasabi.Runtime.Strings.FormatString("{0}&fCommunity={1}", ActionUrl(ACTION_UNDELETE, ixPermissionGroup),
				 g.IntFromBool(fCommunity));
		}
	  
		#endregion
	}
}
