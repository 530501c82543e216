/*
 * Renders the administrator's people list page. ListPeople builds the filter flags, first from a
 * pipe-separated cookie and then from submitted refine fields. It runs the person query and writes
 * the search UI, the table, the user and license totals and any license warning. ListPeopleContent
 * writes the table and hands each row to PersonRowContent. Plugins for IPluginPersonDisplay add
 * header and cell columns, and their exceptions are recorded in PluginErrors rather than thrown.
 * With fIgnoreMax=1 the page lists everyone without a row limit and neither reads nor writes the
 * search cookie.
 */
using System;
using System.Web;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.HtmlParser;
using ObdaLor.DrataRa.Plugins.Interfaces;

namespace ObdaLor.DrataRa {
	using DateTime = System.DateTime;
	internal partial class __Global : GlobalBase {
		/// <summary>
		/// Text written verbatim into the page and table markup by the methods below.
		/// </summary>
		public string FB_ADD_NEW_PERSON;
		public string FB_ADMIN;
		public string FB_COMMUNITY_USER;
		public string FB_COPY_USER_ICON_TITLE;
		public string FB_EDIT_PERSON;
		public string FB_LAST_ACTIVITY;
		public string FB_NO_EMAIL;
		public string FB_NO_PEOPLE;
		public string FB_OPEN_BUGZ;
		public string FB_PHONE;
		public string FB_SCHEDULE;
		public string FB_SHOWING_ALL_CLICK_TO_NARROW;
		public string FB_TOTAL_LICENSES;
		public string FB_TOTAL_PEOPLE;
		public string FB_VIRTUAL_USER;
		internal void             ListPeople()
		{
		// Only administrators get output; for anyone else nothing is written.
		if (!(IsAdmin())) return;

			string sPeopleNameSearch = "";
			Boolean fActive = true;
			Boolean fInactive = false;
			Boolean fBoth = false;
			Boolean fNormal = true;
			Boolean fCommunity = false;
			Boolean fVirtual = true;
			Boolean fIgnoreMax = (IntRequest("fIgnoreMax") == 1);
			// The cookie holds seven pipe-separated fields in the order SetPeopleCookie writes
			// them. UBound of 6 means exactly seven parts. A name search containing a pipe yields
			// more parts, so the whole cookie is ignored and the defaults stay.
			if (!(fIgnoreMax) && (Len(GetRequestCookie("fbcookie_PeopleSearch")) > 0)) {
			String[] rgPeopleCookie = Split(GetRequestCookie("fbcookie_PeopleSearch"),"|");
			if (UBound(rgPeopleCookie)==6) {
			fActive = rgPeopleCookie[0]=="1";
			fInactive = rgPeopleCookie[1]=="1";
			fBoth = rgPeopleCookie[2]=="1";
			fNormal = rgPeopleCookie[3]=="1";
			fCommunity = rgPeopleCookie[4]=="1";
			fVirtual = rgPeopleCookie[5]=="1";
			sPeopleNameSearch = rgPeopleCookie[6];
			}
			}
			// Submitted refine fields override the cookie. fPeopleStatus 1, 2 or 3 sets exactly
			// one of active, inactive or both; any other value leaves all three false. Each type
			// checkbox counts as set when its field is non-empty.
			if (Len(base.Request["fRefine"]) > 0) {
			sPeopleNameSearch = base.Request["sPeopleName"];
			fActive = (IntRequest("fPeopleStatus") == 1);
			fInactive = (IntRequest("fPeopleStatus") == 2);
			fBoth = (IntRequest("fPeopleStatus") == 3);
			fNormal = (Len(base.Request["fPeopleNormal"]) > 0);
			fCommunity = (Len(base.Request["fPeopleCommunity"]) > 0);
			fVirtual = (Len(base.Request["fPeopleVirtual"]) > 0);
			}

			// When DrataRa is not enabled there are no type checkboxes to honour, so all account
			// types are always listed.
			if (!(Apps().DrataRa.IsEnabled())) {
			fNormal = true;
			fCommunity = true;
			fVirtual = true;
			}

			// One row more than is shown is requested, so a 51st row tells ListPeopleContent that
			// more exist and a more-results row is needed.
			int cRows = 50;
			int cPlusOne = (cRows + 1);
			// Show-all mode turns on every status and type and passes 0, which ListPeopleContent
			// reads as no row limit.
			if (fIgnoreMax) {
			fActive = true;
			fInactive = true;
			fNormal = true;
			fCommunity = true;
			fVirtual = true;
			cRows = 0;
			cPlusOne = 0;
			}

			// The both flag is folded into the include-active and include-inactive arguments.
			RecordSet rs = CPersonList.ListQuery((fActive || fBoth),(fInactive || fBoth),fNormal,fCommunity,fVirtual,sPeopleNameSearch,cPlusOne,true).GetCommand().Execute();
			// The plain no-people message appears only for an empty result under default-like
			// filters: no name search, with normal and active chosen. The recordset is closed here
			// because ListPeopleContent, which otherwise closes it, is not reached.
			if ((rs.EOF && (Len(sPeopleNameSearch) == 0) && fNormal) && fActive) {
			base.Response.Write(FB_NO_PEOPLE);
			CloseRS(ref rs);
			return;
			}
			BugTipWarning(errContact);
			base.Response.Write("\r\n\t<p class=\"headline\">");
			base.Response.Write(FB_USERS);

			base.Response.Write("</p>\r\n\t\r\n\t");

			base.Response.Write("\r\n\r\n\t");
			// The search form appears only in limited mode. In show-all mode a link back to
			// pgPeople lets the user narrow the list again.
			if (!(fIgnoreMax)) {
			PeopleSearchUI(fActive,fInactive,fBoth,fNormal,fCommunity,fVirtual,sPeopleNameSearch);
			}
			else {
			base.Response.Write("<p ");
			base.Response.Write(sIif(IsIE(),"style=\"margin-top:0;margin-bottom:0;\"",""));
			base.Response.Write(">");
			base.Response.Write(InsertURL(FB_SHOWING_ALL_CLICK_TO_NARROW,"default.asp?pg=pgPeople"));
			base.Response.Write("</p>");
			}

			base.Response.Write("\r\n\t\r\n\t<a id=\"browseGrid\" onclick=\"return KeyManager.browseGridRows();\"><img alt=\"\" src=\"");
			base.Response.Write(StaticContentUrl("images/spacer.gif"));
			base.Response.Write("\"></a>\r\n\t<span id=\"dlgGrid\">\r\n\t");

		// ListPeopleContent reads and closes rs, so rs must not be used after this call.
		ListPeopleContent(rs, cRows);

			base.Response.Write("\r\n\t</span>\r\n\t");
			// The init script is written only when PeopleSearchUI wrote the form it sets up.
			if (!(fIgnoreMax)) {
			base.Response.Write("<script>initPeopleSearchUI();</script>");
			}

		int userCount = CPersonList.CountAll();
		int cntAllUsers = ObdaLor.Licensing.License.GetUserCount(dbGlobal);
		int cntLicensedUsers = ObdaLor.Licensing.License.GetDrataRaLicenseCount(dbGlobal);
		int cntKilnLicenses = ObdaLor.Licensing.License.GetKilnLicenseCount(dbGlobal);
		Boolean fLicenseWarning;
		fLicenseWarning = false;
		// A license count of zero is taken as no DrataRa limit, so no warning comes from it.
		if ((cntLicensedUsers > 0) && (cntAllUsers > cntLicensedUsers)) {
		fLicenseWarning = true;
		}
		// As with the DrataRa count, a Kiln count of zero sets no limit. For example, 10 Kiln
		// licenses and 12 users raise the warning.
		Boolean fLicense_Kiln = (cntKilnLicenses > 0);
		if (fLicense_Kiln && (cntAllUsers > cntKilnLicenses)) {
		fLicenseWarning = true;
		}
		base.Response.Write("<p>");
		base.Response.Write(FB_TOTAL_PEOPLE);
		base.Response.Write(": ");
		base.Response.Write(userCount);
		base.Response.Write("<br />");
		base.Response.Write(FB_TOTAL_LICENSES);
		base.Response.Write(": ");
		base.Response.Write((cntAllUsers - 1));
		base.Response.Write("</p>");
if (fLicenseWarning) {
			base.Response.Write("\r\n\t\t<strong style=\"color:red\">");
			base.Response.Write(InsertURL(InsertURL(FB_LICENSE_ERROR,"default.asp?pg=pgEditLicense"),"http://www.obdalor.com"));
			base.Response.Write("</strong>\r\n\t\t");
}
		// The final flags, after the cookie, refine and DrataRa overrides, are saved for the next
		// visit.
		if (!(fIgnoreMax)) {
		SetPeopleCookie(fActive,fInactive,fBoth,fNormal,fCommunity,fVirtual,sPeopleNameSearch);
		}
		}

		internal void             SetPeopleCookie(Boolean fActive,Boolean fInactive,Boolean fBoth,Boolean fNormal,Boolean fCommunity,Boolean fVirtual,string sNameSearch)
		{
			// The field order here must match indices 0 to 6 as ListPeople reads them back.
			SetResponseCookie("fbcookie_PeopleSearch",Join(new object[] {IntFromBool(fActive),IntFromBool(fInactive),IntFromBool(fBoth),IntFromBool(fNormal),IntFromBool(fCommunity),IntFromBool(fVirtual),sNameSearch},"|"));
		return;
		}

		/// <summary>
		/// If cVisMax is missing or 0, every row is written. Otherwise at most cVisMax rows are
		/// written, and a more-results row follows if any remain.
		/// </summary>
		internal void             ListPeopleContent(RecordSet rs,[Optional] int? cVisMax)
		{
			
			if (!(cVisMax.HasValue)) cVisMax = 0;

			Boolean fAll = (cVisMax == 0);
			int cVis = 0;
			int cCustomColumns = 0;
			// The same flag is passed to PersonRowContent so the LDAP header and cells line up.
			Boolean fShowLDAP = IsLDAPAuthType(g_config.iAuthType);

			base.Response.Write("\r\n\t<table class=\"biglist\" width=\"100%\" cellspacing=\"0\" id=\"idPeople\">\r\n\t\t<thead>\r\n\t\t\t<tr>\r\n\t\t\t\t<th style=\"text-align:center;\">");
			base.Response.Write(FB_EDIT);
			base.Response.Write("</th>\r\n\t\t\t\t");
			// PersonRowContent checks CanClonePerson too, so the copy header and cells appear
			// together.
			if (CanClonePerson()) {
			base.Response.Write("\r\n\t\t\t\t<th style=\"text-align:center;\">");
			base.Response.Write(FB_COPY);
			base.Response.Write("</th>\r\n\t\t\t\t");
			}

			base.Response.Write("\r\n\t\t\t\t<th>");
			base.Response.Write(FB_NAME);
			base.Response.Write("</th>\r\n\t\t\t\t<th colspan=\"2\">");
			base.Response.Write(FB_EMAIL);
			base.Response.Write("</th>\r\n\t\t\t\t<th style=\"text-align:center;\">");
			base.Response.Write(FB_SCHEDULE);
			base.Response.Write("</th>\r\n\t\t\t\t<th>");
			base.Response.Write(FB_USER_STATUS);
			base.Response.Write("</th>\r\n\t\t\t\t<th>");
			base.Response.Write(FB_PHONE);
			base.Response.Write("</th>\r\n\t\t\t\t<th>");
			base.Response.Write(FB_DESCRIPTION);
			base.Response.Write("</th>\r\n\t\t\t\t");
			if (fShowLDAP) {
			base.Response.Write("\r\n\t\t\t\t\t<th>LDAP ID</th>\r\n\t\t\t\t");
			}

			base.Response.Write("\r\n\t\t\t\t<th style=\"text-align:center;\">");
			base.Response.Write(FB_OPEN_BUGZ);
			base.Response.Write("</th>\t\t\t\t\r\n\t\t\t\t");

			// cCustomColumns counts plugin headers for the footer colspan. Rows get their plugin
			// cells from a separate call, so a plugin keeps alignment only by returning as many
			// fields as headers. If a plugin throws, it is logged and the rest of the table is
			// still written.
			foreach (CPlugin pn in PluginCache().PluginsForInterface("IPluginPersonDisplay")) {
			IPluginPersonDisplay plugin = ((IPluginPersonDisplay )(pn.Instance));
				try {
			String[] cols = plugin.PersonDisplayListHeaders();
			if ((cols != null)) {
				foreach (string c in cols) {
				cCustomColumns = (cCustomColumns + 1);
			base.Response.Write("<th>");
			base.Response.Write(c);
			base.Response.Write("</th>");
				}
			}
				}
				catch (System.Exception e) {
				ObdaLor.DrataRa.UI.PluginErrors.Add(e,pn);
				}
			}

			base.Response.Write("\r\n\t\t\t\t<th>");
			base.Response.Write(FB_LAST_ACTIVITY);
			base.Response.Write("</th>\r\n\t\t\t</tr>\r\n\t\t</thead>\r\n\t\t<tbody>\r\n\t\t\t");
			// An empty recordset gets NoResultsRow, and the loop below does not run.
			if (rs.EOF) {
					NoResultsRow();
			}
			base.Response.Write("\r\n\t\t\t");
			// With cVisMax 50 and 51 rows, 50 rows are written and rs stops on the 51st. That
			// leaves rs not at EOF, so the more-results row follows.
			while (!(rs.EOF) && (fAll || (cVis < cVisMax))) {
			base.Response.Write("\r\n\t\t\t\t<tr ");
			base.Response.Write(ZebraClass());
			base.Response.Write(">\r\n\t\t\t\t\t");
			PersonRowContent(rs,fShowLDAP);
			base.Response.Write("\r\n\t\t\t\t</tr>\r\n\t\t\t\t");
			cVis = (cVis + 1);
			base.Response.Write("\r\n\t\t\t\t");

			rs.MoveNext();
			base.Response.Write("\r\n\t\t\t");
			}
			base.Response.Write("\r\n\t\t\t");
			if (!(rs.EOF)) {
			base.Response.Write("\r\n\t\t\t\t");
			// cVisMax always has a value after the default above. In fAll mode the loop runs to
			// EOF, so this is reached only when rows were held back.
			MoreResultsRow(cVisMax.Value,"default.asp?pg=pgPeople&fIgnoreMax=1");
			base.Response.Write("\r\n\t\t\t");
			}
			base.Response.Write("\r\n\t\t\t");
			CloseRS(ref rs);
			base.Response.Write("\r\n\t\t</tbody>\r\n\r\n\t\t");

			// The two footer cells together must span every header column. Without copy, LDAP or
			// plugins, that is 3 + 7 = 10: edit, name, two email, schedule, status, phone,
			// description, open cases and last activity. With copy, LDAP and two plugin columns,
			// it is 4 + 10 = 14.
			int cCols = CanClonePerson() ? 4 : 3;
			base.Response.Write("\r\n\t\t\r\n\t\t<tfoot>\r\n\t\t\t<tr>\r\n\t\t\t\t<th colspan=\"");
			base.Response.Write(cCols);
			base.Response.Write("\" align=\"left\" style=\"white-space: nowrap\">\r\n\t\t\t\t\t");

		NewIcon("default.asp?pg=pgCreateAccount&amp;pgBack=pgPeople");

			base.Response.Write("\r\n\t\t\t\t\t<a href=\"default.asp?pg=pgCreateAccount&amp;pgBack=pgPeople\">\r\n\t\t\t\t\t\t");
			base.Response.Write(FB_ADD_NEW_PERSON);
			base.Response.Write("\r\n\t\t\t\t\t</a>\r\n\t\t\t\t</th>\r\n\t\t\t\t<th colspan=\"");
			base.Response.Write((7 + (fShowLDAP ? 1 : 0) + cCustomColumns));
			base.Response.Write("\" align=\"left\">&nbsp;</th>\t\t\t\t\t\t\r\n\t\t\t</tr>\r\n\t\t</tfoot>\r\n\t</table>\r\n");
		return;
		}

		/// <summary>
		/// Writes the cells for the current row in header order, without moving the recordset.
		/// ListPeopleContent advances it.
		/// </summary>
		internal void             PersonRowContent(RecordSet rs,bool fShowLDAP)
		{
			CPerson p = new CPerson();
			p.Load((string)null, rs);
			base.Response.Write("\r\n\t<td align=\"center\">\r\n\t\t");
			EditIcon(("default.asp?pg=pgEditPerson&amp;pgBack=pgPeople&amp;ixPerson="+p.ixPerson));
			base.Response.Write("\r\n\t</td>\r\n\t");

			if (CanClonePerson()) {
			base.Response.Write("\r\n\t<td align=\"center\">\r\n\t\t");
			CopyIcon(("default.asp?pg=pgClonePerson&amp;pgBack=pgPeople&amp;ixPerson="+rs["ixPerson"].Value),FB_COPY_USER_ICON_TITLE);
			base.Response.Write("\r\n\t</td>\r\n\t");
			}
			base.Response.Write("\r\n\t\r\n\t<td\r\n\t\t");
				// Deleted people are struck through and greyed, and their status cell reads
				// inactive.
				if (p.fDeleted) {
			base.Response.Write(" style=\"text-decoration:line-through;color:rgb(151,151,151);\"");
				}

			base.Response.Write("\r\n\t>\r\n\t\t<a href=\"default.asp?pg=pgEditPerson&amp;pgBack=pgPeople&amp;ixPerson=");
			base.Response.Write(p.ixPerson);
			base.Response.Write("\" \r\n\t\t   ");
			if (p.fDeleted) {
			base.Response.Write(" style=\"color:rgb(151,151,151);\"");
			}
			base.Response.Write("\r\n\t\t   title=\"");
			base.Response.Write(Swap1(FB_EDIT_PERSON,UnicodeClean(p.sFullName)));
			base.Response.Write("\">\r\n\t\t\t");
			base.Response.Write(UnicodeClean(p.sFullName));
			base.Response.Write("\r\n\t\t</a>\r\n\t</td>\r\n\t<td ");
			if (p.fDeleted) {
			base.Response.Write(" style=\"color:rgb(151,151,151);\"");
			}
			base.Response.Write(">\r\n\t");
			// Addresses longer than 50 characters show their first 50 plus " ...". A 60-character
			// address shows 50 characters and the ellipsis. The full address still goes to
			// EmailIcon.
			base.Response.Write(UnicodeClean(((Len(p.sEmail) > 50 ? (Left(p.sEmail,50)+" ...") : p.sEmail))));
			base.Response.Write("\r\n\t</td>\r\n\t<td>\r\n\t\t");
			EmailIcon(p.sEmail);
			base.Response.Write("\r\n\t</td>\r\n\t<td align=\"center\">\r\n\t\t");
			// Community users get a hidden calendar icon with no schedule link, so the column
			// keeps its width.
			if (p.fCommunity) {
			base.Response.Write("\r\n\t\t\t<span style=\"margin-left:1em; visibility: hidden;\">");
			CalendarIcon();
			base.Response.Write("</span>\r\n\t\t");
			}
			else {
			base.Response.Write("\r\n\t\t\t<span style=\"margin-left:1em\"><a href=\"default.asp?pg=pgWorkingSchedule&amp;pgBack=pgPeople&amp;ixPerson=");
			base.Response.Write(p.ixPerson);
			base.Response.Write("\">");
			CalendarIcon();
			base.Response.Write("</a></span>\r\n\t\t");
			}
			base.Response.Write("\r\n\t</td>\r\n\t<td>\r\n\t\t");
			if (p.fDeleted) {
			base.Response.Write("\r\n\t\t\t");
			base.Response.Write(FB_USER_INACTIVE);
			base.Response.Write("\r\n\t\t");
			}
			else {
			base.Response.Write("\r\n\t\t\t");
			base.Response.Write(FB_USER_ACTIVE);
			base.Response.Write("\r\n\t\t");
			}
			base.Response.Write("\r\n\t</td>\r\n\t<td>");
			base.Response.Write(UnicodeClean(p.sPhone));
			base.Response.Write("&nbsp;</td>\r\n\t<td>\r\n\t\t");
			// An empty description skips the trailing space.
			string where = UserDescription(p.fAdministrator,p.fCommunity,p.fVirtual);
			if ((where != "")) {
			base.Response.Write(where);
			base.Response.Write("&nbsp;");
			}

			base.Response.Write("\r\n\t\t");
			// FB_NO_EMAIL is shown only for non-community people whose fNotify is off.
			if (!(p.fNotify) && !(p.fCommunity)) {
			base.Response.Write(FB_NO_EMAIL);
			}
			base.Response.Write("\r\n\t\t&nbsp;\r\n\t</td>\r\n\t");
			if (fShowLDAP) {
			base.Response.Write("\r\n\t\t<td>");
			base.Response.Write(UnicodeClean(NullToBlank(rs["sLDAPUid"])));
			base.Response.Write("</td>\r\n\t");
			}

			base.Response.Write("\r\n\t<td align=\"center\">");
			base.Response.Write(UnicodeClean(CStr(rs["cOpenCases"].Value)));
			base.Response.Write("</td>\r\n\t");

			// Each plugin receives the person wrapped by CPerson.WrapWithProxy. The number of
			// cells it returns must match its header count.
			foreach (CPlugin pn in PluginCache().PluginsForInterface("IPluginPersonDisplay")) {
			IPluginPersonDisplay plugin = ((IPluginPersonDisplay )(pn.Instance));
				try {
			String[] cols = plugin.PersonDisplayListFields(CPerson.WrapWithProxy(p));
			if ((cols != null)) {
				foreach (string c in cols) {
			base.Response.Write("<td>");
			base.Response.Write(c);
			base.Response.Write("</td>");
				}
			}
				}
				catch (System.Exception e) {
				ObdaLor.DrataRa.UI.PluginErrors.Add(e,pn);
				}
			}
			base.Response.Write("\t\r\n\t<td>");
			// A null last activity leaves the cell blank. Otherwise the UTC value is converted by
			// CTZsDateTimeFromUTC.
			if (!(rs["dtLastActivity"].IsNull)) {
			base.Response.Write(CTZsDateTimeFromUTC((DateTime)(rs["dtLastActivity"].Value)));
			}
			else {
			base.Response.Write("&nbsp;");
			}
			base.Response.Write("</td>\r\n");
		return;
		}

		/// <summary>
		/// Picks a single label in priority order: administrator, then community, then virtual. An
		/// administrator who is also virtual shows only FB_ADMIN. If none apply, it returns an
		/// empty string, which PersonRowContent tests for.
		/// </summary>
		[ExecuteAnywhere()] internal string                 UserDescription(bool fAdministrator,bool fCommunity,bool fVirtual)
		{
			string sDescription = null;
			if (fAdministrator) {
			sDescription = FB_ADMIN;
			}
			else if (fCommunity) {
			sDescription = FB_COMMUNITY_USER;
			}
			else {
			sDescription = (fVirtual) ? FB_VIRTUAL_USER : "";
			}
			return sDescription;
		}

		internal void             people_was()
		{
		return;
		}
	}
}
