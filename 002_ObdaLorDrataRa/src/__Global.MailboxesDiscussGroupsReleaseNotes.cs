/*
 * Renders the administration pages for mail accounts, discussion groups and case release notes,
 * and checks and saves the discussion group form. DiscussSubmitGroup validates the posted fields
 * into the shared errFullName, errURLName and errDaysHomePage fields. DiscussGroup later reads
 * those fields to show red error headings and to refill the form from the request instead of the
 * stored group. For inline editing, EditableReleaseNotePane writes one shared pane with empty,
 * id-tagged elements. ReleaseNotesAlaCarte emits XML fragments plus a script array that fills
 * those elements for one case. ReleaseTitleFromRequest picks a heading for a set of fix-for ids.
 */
using System;
using System.Collections.Generic;
using System.Web;

using ObdaLor;
using ObdaLor.Database;
using ObdaLor.DiffPatch;
using ObdaLor.Ferret;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Search;
using ObdaLor.DrataRa.UI;
using ObdaLor.HtmlParser;
using ObdaLor.Plugins;
using ObdaLor.Utilities;

using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;


namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// Preview length for release notes in ReleaseNotesAlaCarte: longer notes are cut to this
		/// many characters and "..." is appended.
		/// </summary>
		public const Int32 MAX_HIT_STEP_COUNT =  1000 ;
		
		public int idEditableRow;
		/// <summary>
		/// Text written verbatim into the markup below as headings, labels and instructions;
		/// several are passed through Swap1 with a value to insert.
		/// </summary>
		public string FB_COMMUNITY_USERS_CAN;
		public string FB_DELETE_THIS_DISCUSS_GROUP;
		public string FB_DISCUSS_DAYSHOMEPAGE;
		public string FB_DISCUSS_DAYSHOMEPAGE_INSTRUCT;
		public string FB_DISCUSS_FULLNAME;
		public string FB_DISCUSS_FULLNAME_INSTRUCT;
		public string FB_DISCUSS_INVALID_URLNAME;
		public string FB_DISCUSS_NO_FULLNAME;
		public string FB_DISCUSS_POST_HELP;
		public string FB_DISCUSS_POST_HELP_INSTRUCT;
		public string FB_DISCUSS_REQUIRE_APPROVAL;
		public string FB_DISCUSS_REQUIRE_APPROVAL_OFF;
		public string FB_DISCUSS_REQUIRE_APPROVAL_ON;
		public string FB_DISCUSS_SIDEBAR;
		public string FB_DISCUSS_SIDEBAR_INSTRUCT;
		public string FB_DISCUSS_TAGLINE_INSTRUCT;
		public string FB_DISCUSS_URLNAME;
		public string FB_DISCUSS_URLNAME_INSTRUCT;
		public string FB_DISCUSSGROUP_ALL_USERS;
		public string FB_DISCUSSGROUP_FOR_GROUP;
		public string FB_DISPATCHO_ACCOUNT_NAME;
		public string FB_DISPATCHO_ADD_NEW;
		public string FB_DISPATCHO_ALIASES;
		public string FB_DISPATCHO_EDIT_INFO;
		public string FB_DISPATCHO_INTRO;
		public string FB_DISPATCHO_MAIL_SERVER;
		public string FB_DISPATCHO_TITLE;
		public string FB_INITIAL_PERMISSIONS;
		public string FB_INVALID_DAYSHOMEPAGE;
		public string FB_INVALID_IXDISCUSSGROUP;
		public string FB_NEW_DISCUSSION_GROUP;
		public string FB_PERMISSIONS;
		public string FB_POST;
		public string FB_PUBLIC_USERS_CAN;
		public string FB_RELEASE_NOTES;
		public string FB_RELEASE_NOTES_FOR_CASE;
		public string FB_TAGLINE;
		
		/// <summary>
		/// Writes one table row per record from CMailboxList.ListNow, with edit and delete icons,
		/// the account link, email, server and aliases. A footer row links to the creation page.
		/// </summary>
		internal void ListDispatchos() {
			CMailboxList cMailbox = null;
			RecordSet rs = null;
			int cCol = 0;
			
			cMailbox= new CMailboxList();
			rs =cMailbox.ListNow();
			// Column count of the table: edit, delete, account name, email (spanning 2), mail
			// server and aliases make 1+1+1+2+1+1 = 7. EmptyRow uses it, and the footer's second
			// cell spans 7 - 1 = 6.
			cCol =  7 ;
			Response.Write("\r\n\t<p class=\"headline\">");
			Response.Write(FB_DISPATCHO_TITLE);
			Response.Write("</p>\r\n\t<p>");
			Response.Write(FB_DISPATCHO_INTRO);
			Response.Write("</p>\r\n\t");
			StartKBGridSpan();
			Response.Write("\r\n\t<table class=\"biglist\" cellspacing=\"0\">\r\n\t\t<thead>\r\n\t\t\t<tr>\r\n\t\t\t\t<th>");
			Response.Write(FB_EDIT);
			Response.Write("</th>\r\n\t\t\t\t<th>");
			Response.Write(FB_DELETE);
			Response.Write("</th>\r\n\t\t\t\t<th>");
			Response.Write(FB_DISPATCHO_ACCOUNT_NAME);
			Response.Write("</th>\r\n\t\t\t\t<th colspan=\"2\">");
			Response.Write(FB_EMAIL);
			Response.Write("</th>\r\n\t\t\t\t<th>");
			Response.Write(FB_DISPATCHO_MAIL_SERVER);
			Response.Write("</th>\r\n\t\t\t\t<th>");
			Response.Write(FB_DISPATCHO_ALIASES);
			Response.Write("</th>\r\n\t\t\t</tr>\r\n\t\t</thead>\r\n\t\t<tbody>\r\n\r\n\t\t");
			
			// With no records a single placeholder row spanning all columns is written, and the
			// loop below then does not run.
			if (rs.EOF) {
					EmptyRow(cCol);
			}
			Response.Write("\r\n\r\n\t\t\t");
			
			while (!rs.EOF) {
				Response.Write("\r\n\t\t\t\t<tr ");
				Response.Write(ZebraClass());
				Response.Write(">\r\n\t\t\t\t\t<td align=\"left\">\r\n\t\t\t\t\t\t");
				// ixMailbox is unboxed straight to int, so the column must hold a non-null integer
				// for every row.
				EditIcon("default.asp?pg=pgEditDispatcho&amp;pgBack=pgDispatcho&amp;ixMailbox=" + (int)rs["ixMailbox"].Value, null);
				Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td align=\"left\">\r\n\t\t\t\t\t\t");
				
				// Only in demo configuration are trial mailboxes (fTrialMailbox = 1) denied a
				// delete icon. NullToZero makes a null flag count as 0, so such rows behave like
				// ordinary mailboxes.
				if (!g_config.fDemo || 1 != NullToZero(rs["fTrialMailbox"])) {
					Response.Write("\r\n\t\t\t\t\t\t\t");
					DeleteIcon("default.asp?pg=pgDeleteDispatcho&amp;ixMailbox=" + (int)rs["ixMailbox"].Value);
					Response.Write("\r\n\t\t\t\t\t\t");
				}
				Response.Write("\r\n\t\t\t\t\t</td>\r\n\r\n\t\t\t\t\t<td>\r\n\t\t\t\t\t\t<a href=\"default.asp?pg=pgEditDispatcho&amp;pgBack=pgDispatcho&amp;ixMailbox=");
				Response.Write((int)rs["ixMailbox"].Value);
				Response.Write("\" \r\n\t\t\t\t\t\t   title=\"");
				// The tooltip is FB_DISPATCHO_EDIT_INFO with the cleaned email inserted by Swap1;
				// every database value passes through UnicodeClean before it is written.
				Response.Write(Swap1(FB_DISPATCHO_EDIT_INFO, UnicodeClean((string)rs["sEmail"].Value)));
				Response.Write("\">\r\n\t\t\t\t\t\t\t");
				Response.Write(UnicodeClean((string)rs["sUser"].Value));
				Response.Write("\r\n\t\t\t\t\t\t</a>\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td>\r\n\t\t\t\t\t\t");
				Response.Write(UnicodeClean((string)rs["sEmail"].Value));
				Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td>\r\n\t\t\t\t\t\t");
				EmailIcon(UnicodeClean((string)rs["sEmail"].Value));
				Response.Write("\r\n \t\t\t\t\t</td>\r\n\r\n\t\t\t\t\t<td>\r\n\t\t\t\t\t\t");
				
				// Same condition as the delete icon: a demo trial mailbox shows a non-breaking
				// space instead of its server, so the cell keeps its shape.
				if (!g_config.fDemo || 1 != NullToZero(rs["fTrialMailbox"])) {
					Response.Write("\r\n\t\t\t\t\t\t\t");
					Response.Write(UnicodeClean((string)rs["sServer"].Value));
					Response.Write("\r\n\t\t\t\t\t\t");
				}
				else {
					Response.Write("\r\n\t\t\t\t\t\t\t&nbsp;\r\n\t\t\t\t\t\t");
				}
				Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t\t<td>\r\n\t\t\t\t\t");
				Response.Write(UnicodeClean((string)rs["sAliases"].Value));
				Response.Write("\r\n\t\t\t\t\t</td>\r\n\t\t\t\t</tr>\r\n\r\n\t\t\t\t");
				// Advancing here is what ends the loop; removing it would repeat the same row
				// forever.
				rs.MoveNext();
				Response.Write("\r\n\t\t\t");
			}
			Response.Write("\r\n\t\t\t");
			CloseRS(ref rs);
			Response.Write("\r\n\r\n\t\t\t<tr class=\"");
			Response.Write(ZebraFooterClass());
			Response.Write("\">\r\n\t\t\t\t<th align=\"left\">\r\n\t\t\t\t\t");
			NewIcon("default.asp?pg=pgCreateDispatcho&amp;pgBack=pgDispatcho");
			Response.Write("\r\n\t\t\t\t</th>\r\n\t\t\t\t<th colspan=\"");
			Response.Write(cCol - 1);
			Response.Write("\" align=\"left\">\r\n\t\t\t\t\t<a href=\"default.asp?pg=pgCreateDispatcho&amp;pgBack=pgDispatcho\">\r\n\t\t\t\t\t\t");
			Response.Write(FB_DISPATCHO_ADD_NEW);
			Response.Write("\r\n\t\t\t\t\t</a>\r\n\t\t\t\t</th>\r\n\t\t\t</tr>\r\n\r\n\t\t</tbody>\r\n\t</table>\r\n\t");
			EndKBGridSpan();
			Response.Write("\r\n\t<br />\r\n");
		}
		
		internal void editDispatcho_was()
		{
		}
		
		/// <summary>
		/// Writes the create or edit form for a discussion group. An id above 0 loads that group
		/// and requires IsDiscussGroupAdmin. Otherwise a blank group is edited and IsAdmin is
		/// required. A failed load or check stops output after any error headings.
		/// </summary>
		internal void DiscussGroup(int ixDiscussGroup) {
			CDiscussGroup cDiscuss = null;
			string sFullName = null;
			string sURLName = null;
			string sTagLineHTML = null;
			string sSidebarHTML = null;
			string sPostHelpHTML = null;
			bool fRequireApproval = false;
			// Held as object because it carries either the group's stored number or the raw posted
			// string; CStr turns either into text for the field.
			object vDaysHomePage = new object();
			string sBackPage = null;
			
			// A non-empty error field means the last DiscussSubmitGroup call rejected the input;
			// these headings are written before any permission check.
			if (Wasabi.Runtime.Strings.Len(errFullName) > 0) {
				Response.Write("<h3 style=\"color:red\">");
				Response.Write(errFullName);
				Response.Write("</h3>");
			}
			if (Wasabi.Runtime.Strings.Len(errURLName) > 0) {
				Response.Write("<h3 style=\"color:red\">");
				Response.Write(errURLName);
				Response.Write("</h3>");
			}
			if (Wasabi.Runtime.Strings.Len(errDaysHomePage) > 0) {
				Response.Write("<h3 style=\"color:red\">");
				Response.Write(errDaysHomePage);
				Response.Write("</h3>");
			}
			cDiscuss = new CDiscussGroup();
			if (ixDiscussGroup > 0) {
				if (!cDiscuss.Load(ixDiscussGroup)) {
					// An unknown id writes the message with the id inserted and no form.
					Response.Write(Swap1(FB_INVALID_IXDISCUSSGROUP, ixDiscussGroup.ToString()));
					return ;
				}
				if (!IsDiscussGroupAdmin(ixDiscussGroup)) {
					return ;
				}
			}
			else {
				// The new group keeps the defaults of a freshly constructed CDiscussGroup for
				// every field copied below.
				if (!IsAdmin()) {
					return ;
				}
			}
			sFullName = cDiscuss.sFullName;
			sURLName = cDiscuss.sURLName;
			sTagLineHTML = cDiscuss.sTagLineHTML;
			sSidebarHTML = cDiscuss.sSidebarHTML;
			sPostHelpHTML = cDiscuss.sPostHelpHTML;
			fRequireApproval = cDiscuss.fRequireApproval;
			vDaysHomePage = cDiscuss.cDaysHomePage;
			// The same page name is posted as both pg and pgBack, so the submitted form returns to
			// the caller's page or to the group list by default.
			if (Wasabi.Runtime.Strings.Len(Request["pgBack"]) > 0) {
				sBackPage = Request["pgBack"];
			}
			else {
				sBackPage = "pgDiscussGroups";
			}
			// if there's an error condition, we're gonna give the previous value..
			if (Wasabi.Runtime.Strings.Len(errFullName) > 0 || Wasabi.Runtime.Strings.Len(errURLName) > 0 || Wasabi.Runtime.Strings.Len(errDaysHomePage) > 0) {
				// The posted values are redisplayed so the user can correct them; the full name is
				// trimmed as DiscussSubmitGroup does before saving.
				sFullName = Wasabi.Runtime.Strings.Trim(Request["sFullName"]);
				sURLName = Request["sURLName"];
				sTagLineHTML = Request["sTagLineHTML"];
				sSidebarHTML = Request["sSidebarHTML"];
				sPostHelpHTML = Request["sPostHelpHTML"];
				fRequireApproval = BoolRequest("fRequireApproval");
				vDaysHomePage = Request["cDaysHomePage"];
			}
			Response.Write("\r\n\t<form name=\"formWithDiscussGroup\" id=\"formWithDiscussGroup\" action=\"default.asp\" method=\"post\" >\r\n\t\t");
			Response.Write(ProtectedFormPre("preDiscussSubmitGroup"));
			Response.Write("\r\n\t\t<input type=\"hidden\" name=\"pg\" value=\"");
			Response.Write(UnicodeClean(sBackPage));
			Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"pgBack\" value=\"");
			Response.Write(UnicodeClean(sBackPage));
			Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"ixDiscussGroup\" value=\"");
			// Posting the id back lets DiscussSubmitGroup tell a new group (0) from an update.
			Response.Write(ixDiscussGroup);
			Response.Write("\" />\r\n");
			if (ixDiscussGroup == 0) {
				DlgBegin(FB_NEW_DISCUSSION_GROUP);
			}
			else {
				DlgBegin(UnicodeClean(sFullName));
			}
			DlgItemBegin(FB_DISCUSS_FULLNAME);
			Response.Write("\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\tclass=\"dlgText ");
			Response.Write(DlgEditClass(errFullName));
			Response.Write("\"\r\n\t\t\t\tsize=\"60\" \r\n\t\t\t\tmaxlength=\"255\" \r\n\t\t\t\tname=\"sFullName\" \r\n\t\t\t\tstyle=\"width:500px\"\r\n\t\t\t\tvalue=\"");
			Response.Write(UnicodeClean(sFullName));
			Response.Write("\" />\r\n\t");
			DlgInstructions(FB_DISCUSS_FULLNAME_INSTRUCT, null);
			DlgItemEnd();
			DlgItemBegin(FB_DISCUSS_URLNAME);
			Response.Write("\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\tclass=\"dlgText ");
			Response.Write(DlgEditClass(errURLName));
			Response.Write("\"\r\n\t\t\t\tsize=\"60\" \r\n\t\t\t\tmaxlength=\"32\" \r\n\t\t\t\tname=\"sURLName\" \r\n\t\t\t\tstyle=\"width:500px\"\r\n\t\t\t\tvalue=\"");
			Response.Write(UnicodeClean(sURLName));
			Response.Write("\" />\r\n\t");
			DlgInstructions(Swap1(FB_DISCUSS_URLNAME_INSTRUCT, GetURLPrefix()), null);
			DlgItemEnd();
			// A new group gets the clone-style initial permission picker and an existing one its
			// own ACL editor; DiscussSubmitGroup applies each with the matching PermissionEditor
			// call.
			if (ixDiscussGroup == 0) {
				DlgItemBegin(FB_INITIAL_PERMISSIONS + ":");
				ObdaLor.DrataRa.UI.PermissionEditor.CloneUI(ACLSection.DiscussGroup);
				DlgItemEnd();
			}
			else {
				DlgItemBegin(FB_PERMISSIONS + ":");
				ObdaLor.DrataRa.UI.PermissionEditor.EditUI(ACLSection.DiscussGroup, ixDiscussGroup);
				DlgItemEnd();
			}
			DlgItemBegin(FB_TAGLINE + ":");
			Response.Write("\r\n\t\t<textarea class=\"dlg\"\r\n\t\t\t\t  name=\"sTagLineHTML\" \r\n\t\t\t\t  style=\"width:500px\"\r\n\t\t\t\t  rows=\"4\" \r\n\t\t\t\t  cols=\"60\" \r\n\t\t\t\t  wrap=\"virtual\">");
			// Text area contents go through UnicodeCleanTextArea, not the attribute form used for
			// input values.
			Response.Write(UnicodeCleanTextArea(sTagLineHTML));
			Response.Write("</textarea>\r\n\t");
			DlgInstructions(FB_DISCUSS_TAGLINE_INSTRUCT, null);
			DlgItemEnd();
			DlgItemBegin(FB_DISCUSS_SIDEBAR);
			Response.Write("\r\n\t\t<textarea class=\"dlg\"\r\n\t\t\t\t  name=\"sSidebarHTML\" \r\n\t\t\t\t  style=\"width:500px\"\r\n\t\t\t\t  rows=\"4\" \r\n\t\t\t\t  cols=\"60\" \r\n\t\t\t\t  wrap=\"virtual\">");
			Response.Write(UnicodeCleanTextArea(sSidebarHTML));
			Response.Write("</textarea>\r\n\t");
			DlgInstructions(FB_DISCUSS_SIDEBAR_INSTRUCT, null);
			DlgItemEnd();
			DlgItemBegin(FB_DISCUSS_POST_HELP);
			Response.Write("\r\n\t\t<textarea class=\"dlg\"\r\n\t\t\t\t  name=\"sPostHelpHTML\" \r\n\t\t\t\t  style=\"width:500px\"\r\n\t\t\t\t  rows=\"4\" \r\n\t\t\t\t  cols=\"60\" \r\n\t\t\t\t  wrap=\"virtual\">");
			Response.Write(UnicodeCleanTextArea(sPostHelpHTML));
			Response.Write("</textarea>\r\n\t");
			DlgInstructions(FB_DISCUSS_POST_HELP_INSTRUCT, null);
			DlgItemEnd();
			DlgItemBegin(FB_DISCUSS_DAYSHOMEPAGE);
			Response.Write("\r\n\t\t<input type=\"text\" \r\n\t\t\t   class=\"dlgText ");
			Response.Write(DlgEditClass(errDaysHomePage));
			// The field accepts at most 5 characters in the browser; the accepted range of 1 to
			// 9999 is enforced in DiscussSubmitGroup.
			Response.Write("\"\r\n  \t\t\t   size=\"5\" \r\n\t\t\t   maxlength=\"5\" \r\n\t\t\t   name=\"cDaysHomePage\" \r\n\t\t\t   style=\"width:500px\"\r\n\t\t\t   value=\"");
			Response.Write(UnicodeClean(Wasabi.Runtime.Conversion.CStr(vDaysHomePage)));
			Response.Write("\" />\r\n\t");
			DlgInstructions(FB_DISCUSS_DAYSHOMEPAGE_INSTRUCT, null);
			DlgItemEnd();
			DlgItemBegin(FB_DISCUSS_REQUIRE_APPROVAL);
			// The radio values are 1 and 0; on save only a posted 1 turns approval on.
			Response.Write("\t\r\n\t\t\t<input type=\"radio\" name=\"fRequireApproval\" id=\"fRequireApprovalOn\" value=\"1\" ");
			Response.Write(CheckedIfTrue(fRequireApproval));
			Response.Write(" />\r\n\t\t\t<label for=\"fRequireApprovalOn\">");
			Response.Write(FB_DISCUSS_REQUIRE_APPROVAL_ON);
			Response.Write("</label><br />\r\n\t\t\t<input type=\"radio\" name=\"fRequireApproval\" id=\"fRequireApprovalOff\" value=\"0\" ");
			Response.Write(CheckedIfFalse(fRequireApproval));
			Response.Write(" />\r\n\t\t\t<label for=\"fRequireApprovalOff\">");
			Response.Write(FB_DISCUSS_REQUIRE_APPROVAL_OFF);
			Response.Write("</label>\r\n\t\t\t<br />\r\n\t");
			DlgItemEnd();
			DlgPermissions(cDiscuss, FB_DISCUSSGROUP_FOR_GROUP, FB_DISCUSSGROUP_ALL_USERS, FB_COMMUNITY_USERS_CAN, FB_PUBLIC_USERS_CAN, FB_READ, FB_POST);
			// The delete link appears only for an existing group and only to a site administrator.
			if (ixDiscussGroup != 0) {
				if (IsSiteAdmin()) {
					DlgItemBegin(FB_DELETE + ":");
					Response.Write(InsertURL(FB_DELETE_THIS_DISCUSS_GROUP, "default.asp?pg=pgDeleteDiscussGroup&ixDiscussGroup=" + Wasabi.Runtime.Conversion.CStr(ixDiscussGroup)));
					DlgItemEnd();
				}
			}
			DlgOKCancel();
			DlgEnd();
			Response.Write("\r\n\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t<!--\r\n\t\tvar oFocusStart = document.formWithDiscussGroup.sFullName;\r\n\t//-->\r\n\t</script>\r\n\t");
		}
		
		/// <summary>
		/// Returns true only when the input passes validation and the save succeeds. On rejected
		/// input it sets the error fields, which DiscussGroup shows, and returns false without
		/// saving.
		/// </summary>
		internal Boolean DiscussSubmitGroup(int ixDiscussGroup) {
			bool DiscussSubmitGroupRet = false;
			int testValLng = 0;
			CDiscussGroup cDiscuss = null;
			
			DiscussSubmitGroupRet = false;
			
			if (!Wasabi.Runtime.Information.IsNumeric(ixDiscussGroup)) {
				return DiscussSubmitGroupRet;
			}
			
			// Clearing first keeps messages from an earlier attempt from showing after a corrected
			// submit.
			errFullName = "";
			errURLName = "";
			errDaysHomePage = "";
			if (Wasabi.Runtime.Strings.Len(Request["sFullName"]) == 0) {
				errFullName = FB_DISCUSS_NO_FULLNAME;
			}
			if (!IsValidDiscussURL(Request["sURLName"])) {
				errURLName = FB_DISCUSS_INVALID_URLNAME;
			}
			// The days value must be numeric and within 1..9999: "30" gives testValLng = 30, while
			// "0", "10000" or "abc" set the error.
			if (!Wasabi.Runtime.Information.IsNumeric(Request["cDaysHomePage"])) {
				errDaysHomePage = FB_INVALID_DAYSHOMEPAGE;
			}
			else {
				testValLng = Wasabi.Runtime.Conversion.CLng(Request["cDaysHomePage"]);
				if (testValLng <= 0 || testValLng > 9999) {
					errDaysHomePage = FB_INVALID_DAYSHOMEPAGE;
				}
			}
			// All three checks run before this return, so every problem is reported at once.
			if (Wasabi.Runtime.Strings.Len(errFullName) > 0 || Wasabi.Runtime.Strings.Len(errURLName) > 0 || Wasabi.Runtime.Strings.Len(errDaysHomePage) > 0) {
				return DiscussSubmitGroupRet;
			}
			cDiscuss = new CDiscussGroup();
			cDiscuss.ixDiscussGroup = ixDiscussGroup;
			cDiscuss.sFullName = Wasabi.Runtime.Strings.Trim(Request["sFullName"]);
			cDiscuss.sURLName = Request["sURLName"];
			cDiscuss.sTagLineHTML = Request["sTagLineHTML"];
			cDiscuss.sSidebarHTML = Request["sSidebarHTML"];
			cDiscuss.sPostHelpHTML = Request["sPostHelpHTML"];
			cDiscuss.fRequireApproval = IntRequest("fRequireApproval") == 1;
			// Validation has passed here, so testValLng holds the value checked above, between 1
			// and 9999.
			cDiscuss.cDaysHomePage = testValLng;
			// For a new group the id is read back from cDiscuss rather than from the parameter,
			// which is 0 or less in that case.
			if (cDiscuss.Save()) {
				if (ixDiscussGroup <= 0) {
					// New discussion group ?
					ObdaLor.DrataRa.UI.PermissionEditor.SetInitialPermissionsFromRequest(ACLSection.DiscussGroup, cDiscuss.ixDiscussGroup);
				}
				else {
					
					ObdaLor.DrataRa.UI.PermissionEditor.SetAllPermissionsFromForm(ACLSection.DiscussGroup, ixDiscussGroup);
				}
				DiscussSubmitGroupRet = true;
			}
			else {
				DiscussSubmitGroupRet = false;
			}
			return DiscussSubmitGroupRet;
		}
		
		internal void editDiscussGroup_was()
		{
		}
		
		/// <summary>
		/// Writes the full-page release notes editor for one case. Nothing is written if the case
		/// does not load or the user lacks write permission on its project. The form posts
		/// pre=preSaveReleaseNotes with the case, fix-for, return page and command.
		/// </summary>
		internal void EditReleaseNotes(string ixBug) {
			CBug cCase = null;
			
			cCase= new CBug();
			if (cCase.Load(ixBug)) {
				if (GetSecurityToken().Assert(ACLSection.Project, cCase.ixProject, Permission.Write)) {
					DlgBegin(Swap1(FB_RELEASE_NOTES_FOR_CASE, cCase.ixBug.ToString() + " - " + UnicodeClean(cCase.sTitle)));
					Response.Write("\r\n\t\t<form action=\"default.asp\" id=\"formWithReleaseNote\" name=\"formWithReleaseNote\" method=\"POST\">\r\n\t\t<input type=\"hidden\" name=\"ixBug\" value=\"");
					Response.Write(cCase.ixBug);
					Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"ixFixFor\" value=\"");
					Response.Write(cCase.ixFixFor);
					Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"pre\" value=\"preSaveReleaseNotes\" />\r\n\t\t<input type=\"hidden\" name=\"pgBack\" value=\"");
					// The echoed request values are cleaned before being placed in attribute
					// values, command through GetReallyPlainText.
					Response.Write(UnicodeClean(Request["pgBack"]));
					Response.Write("\" />\r\n\t\t<input type=\"hidden\" name=\"command\" value=\"");
					Response.Write(GetReallyPlainText(Request["command"]));
					Response.Write("\" />\r\n\r\n\t\t\t<textarea class=\"bug\" \r\n\t\t\t\t\t\tname=\"sReleaseNotes\"\r\n\t\t\t\t\t\tid=\"sReleaseNotes\"\r\n\t\t\t\t\t\taccesskey=\"0\"\r\n\t\t\t\t\t\tid=\"sReleaseNotes\" \r\n\t\t\t\t\t\trows=\"8\" \r\n\t\t\t\t\t\tcols=\"55\" \r\n\t\t\t\t\t\twrap=\"virtual\">");
					Response.Write(UnicodeCleanTextArea(cCase.GetReleaseNotes()));
					Response.Write("</textarea><br /><br />\r\n\r\n\t\t");
					DlgOKCancel();
					Response.Write("\r\n\t\t");
					DlgEnd();
					Response.Write("\r\n\t\t</form>\r\n\r\n\t\t");
					Response.Write("\r\n\t\t<script language=\"JavaScript\" type=\"text/javascript\">\r\n\t\t<!--\r\n\t\t\tvar oFocusStart = document.formWithReleaseNote.sReleaseNotes;\r\n\t\t//-->\r\n\t\t</script>\r\n\r\n\t\t");
				}
			}
		}
		
		/// <summary>
		/// Writes one shared edit pane named "ReleaseNotes" whose hidden inputs, text area and
		/// title spans start empty. ReleaseNotesAlaCarte's script array fills them by element id
		/// for whichever case is edited. PaneButtonsOkCancel uses the same pane name.
		/// </summary>
		internal void EditableReleaseNotePane() {
			EditableTablePaneBegin("ReleaseNotes");
			EditableTableSize(0);
			EditablePaneBegin();
			Response.Write("<form action=\"default.asp\" id=formWithReleaseNote\" name=\"formWithReleaseNotePane\" method=\"POST\">");
			Response.Write("<input type=\"hidden\" id=\"preToEdit\" name=\"preToEdit\" value=\"preSaveReleaseNotes\" />");
			Response.Write("<input type=\"hidden\" id=\"pgToEdit\" name=\"pgToEdit\" value=\"\" />");
			Response.Write("<input type=\"hidden\" id=\"ixToEdit\" name=\"ixToEdit\" value=\"\" />");
			Response.Write("<input type=\"hidden\" id=\"sContainerId\" name=\"sContainerId\" value=\"\" />");
			// The placeholder spans ixCase and sTitle receive the case number and title when the
			// pane opens.
			DlgBegin(Swap1(FB_RELEASE_NOTES_FOR_CASE, "<span id=\"ixCase\">&nbsp;</span> - <span id=\"sTitle\">&nbsp;</span>"));
			DlgItemBegin("");
			Response.Write("<textarea class=\"smallBug\" \r\n\t\t\t\t\t\t  name=\"sReleaseNotesToEdit\"\r\n\t\t\t\t\t\t  id=\"sReleaseNotesToEdit\" \r\n\t\t\t\t\t\t  accesskey=\"0\"\r\n\t\t\t\t\t\t  rows=\"8\"\r\n\t\t\t\t\t\t  cols=\"55\" \r\n\t\t\t\t\t\t  wrap=\"virtual\"></textarea><br /><br />");
			PaneButtonsOkCancel("ReleaseNotes", "quickEditReleaseNotes(this, 'ReleaseNotes');");
			DlgItemEnd();
			DlgEnd();
			Response.Write("</form>");
			EditableTablePaneEnd();
			EditableTablePaneEnd();
		}
		
		/// <summary>
		/// Wraps the link markup in an sHTML CDATA section so it can be carried inside an XML
		/// response.
		/// </summary>
		internal void ReleaseNotesLinkAlaCarte(string sBugs) {
			XMLCDataStart("sHTML");
			BugViewReleaseNotesLink(sBugs, null, true);
			XMLCDataStop("sHTML");
		}
		
		/// <summary>
		/// Emits a Note element with the optional row id and a preview of the notes, then a
		/// NoteLink element with an edit icon. If the case does not load, nothing is written.
		/// </summary>
		internal void ReleaseNotesAlaCarte(int idEditableRow, string sBugs) {
			CBug cCase = null;
			string sReleaseNotes = null;
			int cbIn = 0;
			string jsIn = null;
			
			cCase= new CBug();
			if (!cCase.Load(sBugs)) {
				return ;
			}
			XMLElementStart("Note");
			if (Wasabi.Runtime.Information.IsNumeric(idEditableRow)) {
				XMLElement("idEditableRow", idEditableRow.ToString());
			}
			XMLCDataStart("sHTML");
			sReleaseNotes = cCase.GetReleaseNotes();
			cbIn = Wasabi.Runtime.Strings.Len(sReleaseNotes);
			// Empty notes become a non-breaking space so the cell does not collapse. Notes of 1500
			// characters show the first 1000 plus "...", and exactly 1000 show whole.
			if (cbIn == 0) {
				Response.Write("&nbsp;");
				// Case has no release notes
			}
			else {
				
				if (cbIn > MAX_HIT_STEP_COUNT) {
					Response.Write(UnicodeClean(Wasabi.Runtime.Strings.Left(sReleaseNotes, MAX_HIT_STEP_COUNT)) + "...");
				}
				else {
					Response.Write(UnicodeClean(sReleaseNotes));
				}
			}
			XMLCDataStop("sHTML");
			XMLElementStop("Note");
			// Builds a script array of element id, tag and value. Text values are cleaned, then
			// escaped by SingleQuoteForJavascript so they stay inside the single-quoted literals;
			// numbers are inserted bare. For case 42 the container is 'containerNote42'. The text
			// area gets the full notes even when the preview was cut.
			jsIn = "[{'sId' : 'ixToEdit', 'sTag' : 'input', 'value' : " + cCase.ixBug.ToString() + "}, {'sId' : 'pgToEdit', 'sTag' : 'input', 'value' : 'pgAlaCarteReleaseNote'}, {'sId' : 'sContainerId', 'sTag' : 'input', 'value' : 'containerNote" + cCase.ixBug.ToString() + "'}, {'sId' : 'sReleaseNotesToEdit', 'sTag' : 'textarea', 'value' : '" + SingleQuoteForJavascript(UnicodeCleanTextArea(sReleaseNotes)) + "'}, {'sId' : 'ixCase', 'sTag' : 'span', 'value' : '" + cCase.ixBug.ToString() + "'}, {'sId' : 'sTitle', 'sTag' : 'span', 'value' : '" + SingleQuoteForJavascript(UnicodeClean(cCase.sTitle)) + "'}]";
			XMLElementStart("NoteLink");
			XMLCDataStart("sHTML");
			// The icon gets both the full edit page URL and the script that opens the shared pane
			// filled from jsIn.
			EditIconJS("default.asp?pg=pgEditReleaseNotes&amp;pgBack=pgListReleaseNotes&amp;ixBug=" + cCase.ixBug.ToString(), ShowEditPaneJS("ReleaseNotes", jsIn));
			Response.Write("&nbsp;");
			XMLCDataStop("sHTML");
			XMLElementStop("NoteLink");
		}
		
		/// <summary>
		/// A posted sReleaseTitle is returned as is, even when empty, since only null is checked.
		/// Otherwise, among the comma-separated fix-for ids that load, the one with the latest date
		/// gives "project: fix-for". If none load, FB_RELEASE_NOTES is returned.
		/// </summary>
		internal string ReleaseTitleFromRequest(string srgsixFixFor) {
			System.DateTime dtRelease;
			CFixFor cFix = null;
			string rgsixFixFor = null;
			System.Collections.IEnumerator rgsixFixFor_Enum = null;
			string s = null;
			
			s = Request["sReleaseTitle"];
			if (s == null) {
				s = FB_RELEASE_NOTES;
				dtRelease = Wasabi.Runtime.Information.vbInvalidDate;
				// One CFixFor is reused; each Load replaces its fields, so the title is built at
				// once while they still belong to the current id.
				cFix = new CFixFor();
				rgsixFixFor_Enum = Wasabi.Runtime.Strings.Split(srgsixFixFor, ",", null, null).GetEnumerator();
				while (rgsixFixFor_Enum.MoveNext()) {
					rgsixFixFor = (string)rgsixFixFor_Enum.Current;
					if (cFix.Load(Wasabi.Runtime.Conversion.CLng(rgsixFixFor))) {
						// The first loaded id always wins because dtRelease starts invalid. After
						// that a strictly later date is needed, so among equal dates the earlier
						// id in the list is kept.
						if (dtRelease == Wasabi.Runtime.Information.vbInvalidDate | cFix.dt > dtRelease) {
							dtRelease = cFix.dt;
							s = cFix.sProject + ": " + cFix.sFixFor;
						}
					}
				}
			}
			return s;
		}
		
	}
}
