using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web;
using Wasabi.Runtime;
using ADO = Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	// The drop-down lists of the dialogs that read the database, written as the milestone and
	// priority lists in __Global.FixForListsAndTabs.cs are: value 0 is "no change", -1 the
	// wildcard.
	internal partial class __Global : GlobalBase
	{
		public int nDlgOkConfirmations;

		/// <summary>
		/// Opens a select; a dx of -1 or less keeps its natural width.
		/// </summary>
		private void DlgSelectBegin(string sName, string sId, string sTable, string sClass, int dx, string sOnChange, string sTabIndex, bool fDisabled)
		{
			Response.Write("<select name=\"" + HtmlAttributeEncode(sName) + "\" id=\"" + HtmlAttributeEncode(sId) + "\" table=\"" + sTable + "\" size=\"1\" class=\"" + HtmlAttributeEncode(sClass) + "\" fDeferDrop=\"1\" " + (sTabIndex ?? "") + " " + DisabledIfTrue(fDisabled, "disabled"));
			if (dx > -1) Response.Write(" style=\"width:" + dx + "px\"");
			if (!IsNothingOrEmpty(sOnChange)) Response.Write(" onchange=\"" + HtmlAttributeEncode(sOnChange) + "\"");
			Response.Write(">");
		}

		private void DlgSelectSpecialOptions(bool bNoChange, string sWildcard)
		{
			if (bNoChange) Response.Write("<option value=\"0\">-- " + FB_NO_CHANGE + " --</option>");
			if (!IsNothingOrEmpty(sWildcard)) Response.Write("<option value=\"-1\">-- " + sWildcard + " --</option>");
		}

		private void DlgSelectOption(int ix, int ixSelected, string sText, string sAttrs = null)
		{
			Response.Write("<option " + SelectedIfTrue(ix == ixSelected) + " value=\"" + ix + "\"" + (sAttrs == null ? "" : " " + sAttrs) + ">" + UnicodeClean(sText) + "</option>");
		}

		private void DlgSelectEnd()
		{
			Response.Write("</select><script>DLCL();</script>");
		}

		/// <summary>
		/// The people a case can be opened as or assigned to: full accounts the user may see,
		/// with virtual, community and deleted ones as asked.
		/// </summary>
		internal void DlgListOfNames(string sFieldName, int ixPerson, string sWildcard, bool bNoChange, bool fIncludeDeleted, bool fIncludeVirtual, bool fIncludeCommunity, string sClass, int dx, string sOnChange = "", string sTabIndex = null, bool? fDisabled = null, string sId = null)
		{
			ADO.RecordSet rs = CPersonList.ListNow(true, fIncludeDeleted, true, fIncludeCommunity, fIncludeVirtual);
			DlgSelectBegin(sFieldName, sId ?? sFieldName, "Person", sClass, dx, sOnChange, sTabIndex, fDisabled.GetValueOrDefault());
			DlgSelectSpecialOptions(bNoChange, sWildcard);
			while (!rs.EOF)
			{
				DlgSelectOption(NullToZero(rs["ixPerson"]), ixPerson, NullToBlank(rs["sFullName"]));
				rs.MoveNext();
			}
			CloseRS(ref rs);
			DlgSelectEnd();
		}

		/// <summary>
		/// The people whose e-mail or full name is exactly sSearch, for a log-on name that more than
		/// one account answers to: each is offered by the part that tells them apart.
		/// </summary>
		internal void DlgListOfLogins(string sFieldName, string sSearch, string sClass, int dx)
		{
			CCmd cmd = GetCmd("SELECT sFullName, sEmail FROM Person WHERE fDeleted = 0 AND ixPerson <> 1 AND fVirtual = 0 AND (sEmail = ? OR sFullName = ?) ORDER BY sFullName, sEmail", "SS");
			ADO.RecordSet rs;
			cmd.SetParam(1, sSearch);
			cmd.SetParam(2, sSearch);
			rs = cmd.Execute();
			DlgSelectBegin(sFieldName, sFieldName, "Person", sClass, dx, "", "", false);
			while (!rs.EOF)
			{
				string s = NullToBlank(rs["sEmail"]) == sSearch ? NullToBlank(rs["sFullName"]) : NullToBlank(rs["sEmail"]);
				Response.Write("<option value=\"" + HtmlAttributeEncode(s) + "\">" + UnicodeClean(s) + "</option>");
				rs.MoveNext();
			}
			CloseRS(ref rs);
			Response.Write("</select>");
		}

		/// <summary>
		/// The projects the user has at least iPermission on (all with 0), and ixProject (the
		/// projects have no default of the user's, so bUsersDefault changes nothing). With
		/// nInbox the list is a mailbox's: 1 the auto-sort one (ixProjectAlternate), 2 the manual
		/// one; both offer -1, an Inbox project made on saving, while the site has none.
		/// </summary>
		[Picture]
		internal void DlgListOfProjects(int iPermission, int ixProject, bool bUsersDefault, string sWildcard, bool bNoChange, string sClass, int dx, int nInbox = 0)
		{
			string sql = "SELECT ixProject, sProject FROM Project WHERE fDeleted = 0";
			CCmd cmd;
			ADO.RecordSet rs;
			string sName = nInbox == 1 ? "ixProjectAlternate" : "ixProject";
			if (iPermission > 0) sql += " AND (ixProject IN (" + SQLUsersProjects(iPermission) + ") OR ixProject = ?)";
			cmd = GetCmd(sql + " ORDER BY sProject", iPermission > 0 ? "I" : "");
			if (iPermission > 0) cmd.SetParam(1, ixProject);
			rs = cmd.Execute();
			DlgSelectBegin(sName, sName, "Project", sClass, dx, "", "", false);
			DlgSelectSpecialOptions(bNoChange, sWildcard);
			if (nInbox > 0 && !(nInbox == 1 ? new CProject().LoadInbox() : CProject.ExistsWithName(FB_INBOX)))
			{
				DlgSelectOption(-1, ixProject, FB_INBOX);
			}
			while (!rs.EOF)
			{
				DlgSelectOption(NullToZero(rs["ixProject"]), ixProject, NullToBlank(rs["sProject"]));
				rs.MoveNext();
			}
			CloseRS(ref rs);
			DlgSelectEnd();
		}

		/// <summary>
		/// The areas of ixProject (of every project the user may write to with 0) in a select
		/// named ixArea.
		/// </summary>
		internal void DlgListOfAreas(int ixProject, int ixArea, bool bUsersDefault, string sWildcard, bool bNoChange, string sClass, int dx, bool bFakeArea, string sOnChange = "", string sTabIndex = null)
		{
			DlgListOfAreasImpl(ixProject, "ixArea", ACLPermission.Write, ixArea, bUsersDefault, sWildcard, bNoChange, sClass, dx, sOnChange, bFakeArea, sTabIndex);
		}

		/// <summary>
		/// Each option carries its project (ixProject) for the script that narrows the list to the
		/// chosen project. bFakeArea adds -1, the area an Inbox project still to be made gets;
		/// bUsersDefault picks the user's default area when ixArea is none.
		/// </summary>
		[Picture]
		internal void RawDlgListOfAreasImpl(int ixProject, string sFieldName, int iPermission, int ixArea, bool bUsersDefault, string sWildcard, bool bNoChange, string sClass, int dx, string sOnChange, bool bFakeArea, [Optional] string sTabIndex)
		{
			string sql = "SELECT Area.ixArea, Area.sArea, Area.ixProject FROM Area INNER JOIN Project ON Area.ixProject = Project.ixProject WHERE Area.fDeleted = 0 AND Project.fDeleted = 0";
			string sTypes = "";
			CCmd cmd;
			ADO.RecordSet rs;
			if (ixArea <= 0 && bUsersDefault && IsAnyUser()) ixArea = GetMe().ixArea;
			if (ixProject > 0)
			{
				sql += " AND Area.ixProject = ?";
				sTypes += "I";
			}
			if (iPermission > 0)
			{
				sql += " AND (Area.ixProject IN (" + SQLUsersProjects(iPermission) + ") OR Area.ixArea = ?)";
				sTypes += "I";
			}
			cmd = GetCmd(sql + " ORDER BY Project.sProject, Area.sArea", sTypes);
			if (ixProject > 0) cmd.SetParam(1, ixProject);
			if (iPermission > 0) cmd.SetParam(sTypes.Length, ixArea);
			rs = cmd.Execute();
			DlgSelectBegin(sFieldName, sFieldName, "Area", sClass, dx, sOnChange, sTabIndex, false);
			DlgSelectSpecialOptions(bNoChange, sWildcard);
			if (bFakeArea) DlgSelectOption(-1, ixArea, FB_NAME_OF_DEFAULT_AREA, "ixProject=\"-1\"");
			while (!rs.EOF)
			{
				DlgSelectOption(NullToZero(rs["ixArea"]), ixArea, NullToBlank(rs["sArea"]), "ixProject=\"" + NullToZero(rs["ixProject"]) + "\"");
				rs.MoveNext();
			}
			CloseRS(ref rs);
			DlgSelectEnd();
		}

		/// <summary>
		/// The categories in their order, deleted ones last and only with fIncludeDeleted.
		/// </summary>
		internal ADO.RecordSet DlgListOfCategoriesSource(bool fIncludeDeleted)
		{
			return GetCmd("SELECT ixCategory, sCategory, sPlural, fDeleted, iOrder, nIconType, ixAttachmentIcon, fIsScheduleItem FROM Category"
				+ (fIncludeDeleted ? "" : " WHERE fDeleted = 0") + " ORDER BY fDeleted, iOrder, ixCategory").Execute();
		}

		/// <summary>
		/// The files a wiki (sOwnerField "ixWiki") or a template ("ixTemplate") uses, each a link to
		/// it, with instructions under the list; with fDialogRow as a row of the dialog, labelled
		/// sLabel.
		/// </summary>
		internal void DlgListOfAttachments(int ixOwner, string sOwnerField, string sLabel, string sInstructions, string pgBack, bool fDialogRow = false)
		{
			string sql = "SELECT DISTINCT Attachment.ixAttachment, Attachment.sFilename FROM Attachment INNER JOIN AttachmentReference ON Attachment.ixAttachment = AttachmentReference.ixAttachment";
			CCmd cmd;
			ADO.RecordSet rs;
			if (sOwnerField == "ixWiki") sql += " INNER JOIN WikiPage ON AttachmentReference.ixWikiPage = WikiPage.ixWikiPage WHERE WikiPage.ixWiki = ?";
			else sql += " WHERE AttachmentReference.ixTemplate = ?";
			cmd = GetCmd(sql + " AND Attachment.fFileStatus = 0 ORDER BY Attachment.sFilename", "I");
			cmd.SetParam(1, ixOwner);
			rs = cmd.Execute();
			if (fDialogRow) DlgItemBegin(sLabel + ":");
			Response.Write("<div class=\"attachmentList\">");
			if (rs.EOF) Response.Write(FB_NONE);
			while (!rs.EOF)
			{
				string sFilename = NullToBlank(rs["sFilename"]);
				Response.Write("<a href=\"default.asp?pg=pgDownload&amp;pgType=pgWikiAttachment&amp;ixAttachment=" + NullToZero(rs["ixAttachment"]) + "&amp;sFileName=" + HtmlAttributeEncode(HttpUtility.UrlEncode(sFilename)) + "\">" + UnicodeClean(sFilename) + "</a><br />");
				rs.MoveNext();
			}
			CloseRS(ref rs);
			Response.Write("</div>");
			if (!IsNothingOrEmpty(sInstructions)) DlgInstructions(sInstructions);
			if (fDialogRow) DlgItemEnd();
		}

		/// <summary>
		/// A box for case numbers, with the search popup script behind it.
		/// </summary>
		internal void DlgBugSearchTextBox(string sId, string sName, string sValue, string sAttrs, string sClass = null)
		{
			Response.Write("<input type=\"text\" id=\"" + HtmlAttributeEncode(sId) + "\" name=\"" + HtmlAttributeEncode(sName) + "\" value=\"" + HtmlAttributeEncode(sValue)
				+ "\" class=\"" + HtmlAttributeEncode(sClass ?? "dlgText") + "\" autocomplete=\"off\" fBugSearch=\"1\" " + (sAttrs ?? "") + " />");
		}

		// ------------------------------------------------------------------
		// Date and time fields (dates in UTC, shown in the user's zone)
		// ------------------------------------------------------------------

		/// <summary>
		/// A date field sName with the calendar button that fills it (and the time field
		/// sTimeName with fWithTime); an empty field shows the date format (GetLocaleDate), which
		/// the handlers take as no date.
		/// </summary>
		internal void ShowCalendar(string sName, string sTimeName, System.DateTime dt, bool fWithTime, string sClass, string sOnChange, string sId = null, bool? fDisabled = null, string sTabIndex = null, string sTabIndexButton = null)
		{
			string sValue = dt == Information.vbInvalidDate ? GetLocaleDate() : CTZsDateRawFromUTC(dt);
			sId = sId ?? sName;
			Response.Write("<input type=\"text\" name=\"" + HtmlAttributeEncode(sName) + "\" id=\"" + HtmlAttributeEncode(sId) + "\" size=\"12\" maxlength=\"40\" class=\"dlgText " + HtmlAttributeEncode(sClass) + "\" value=\"" + HtmlAttributeEncode(sValue) + "\" title=\"" + HtmlAttributeEncode(Swap1(FB_CALENDAR_TIP, GetLocaleDate())) + "\""
				+ (IsNothingOrEmpty(sOnChange) ? "" : " onchange=\"" + HtmlAttributeEncode(sOnChange) + "\"")
				+ (IsNothingOrEmpty(sTabIndex) ? "" : " tabindex=\"" + HtmlAttributeEncode(sTabIndex) + "\"") + " " + DisabledIfTrue(fDisabled.GetValueOrDefault(), "disabled") + " />");
			Response.Write("<a href=\"#\" class=\"calendarButton\"" + (IsNothingOrEmpty(sTabIndexButton) ? "" : " tabindex=\"" + HtmlAttributeEncode(sTabIndexButton) + "\"")
				+ " onclick=\"return cal.show(document.getElementById(" + HtmlAttributeEncode(SingleQuote(sId)) + "), " + HtmlAttributeEncode(SingleQuote(fWithTime ? sTimeName : "")) + ");\">"
				+ "<img src=\"" + StaticContentUrl("images/calendar.gif") + "\" width=\"16\" height=\"16\" border=\"0\" alt=\"\" title=\"" + HtmlAttributeEncode(FB_CALENDAR_TODAY) + "\" /></a>");
		}

		/// <summary>
		/// A time field sName with the clock button; empty, it shows the time format
		/// (GetLocaleTime).
		/// </summary>
		internal void ShowTime(string sName, System.DateTime dt, string sClass, bool? fDisabled = null, string sTabIndex = null, string sTabIndexButton = null)
		{
			string sValue = dt == Information.vbInvalidDate ? GetLocaleTime() : CTZsTimeFromUTC(dt);
			Response.Write("<input type=\"text\" name=\"" + HtmlAttributeEncode(sName) + "\" id=\"" + HtmlAttributeEncode(sName) + "\" size=\"10\" maxlength=\"20\" class=\"dlgText " + HtmlAttributeEncode(sClass) + "\" value=\"" + HtmlAttributeEncode(sValue) + "\""
				+ (IsNothingOrEmpty(sTabIndex) ? "" : " tabindex=\"" + HtmlAttributeEncode(sTabIndex) + "\"") + " " + DisabledIfTrue(fDisabled.GetValueOrDefault(), "disabled") + " />");
			Response.Write("<a href=\"#\" class=\"clockButton\"" + (IsNothingOrEmpty(sTabIndexButton) ? "" : " tabindex=\"" + HtmlAttributeEncode(sTabIndexButton) + "\"")
				+ " onclick=\"return clo.show(document.getElementById(" + HtmlAttributeEncode(SingleQuote(sName)) + "));\">"
				+ "<img src=\"" + StaticContentUrl("images/clock.gif") + "\" width=\"16\" height=\"16\" border=\"0\" alt=\"\" title=\"" + HtmlAttributeEncode(FB_CLOCK) + "\" /></a>");
		}

		/// <summary>
		/// The dialog row of the "all day" box: ticked, the time fields beside the dates hide
		/// (setAllDayCB).
		/// </summary>
		internal void AllDayCheckBox(bool fChecked)
		{
			DlgItemBegin("");
			Response.Write("<input type=\"checkbox\" name=\"fAllDay\" id=\"fAllDay\" value=\"1\" " + CheckedIfTrue(fChecked) + " onclick=\"setAllDayCB(this.checked);\" /><label for=\"fAllDay\">" + FB_ALL_DAY + "</label>");
			DlgItemEnd();
		}
	}
}
