/*
 * Writes the filter-editing dialog as a form posted to default.asp under
 * ProtectedFormPre("preSaveFilter"). Hidden fields carry the return page, the filter's id and its
 * grid columns. Visible rows show each criterion with its current value selected. The small row
 * helpers each write one labelled row between DlgItemBegin and DlgItemEnd. The name box's error
 * text comes from the shared FilterEditor().
 */
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>
		/// The form that edits a filter's criteria and posts them to preSaveFilter, which then
		/// goes on to sPgDone. The user's own filter (fSaved false) may be saved under a name
		/// typed here; a saved filter keeps its name and gets a new one typed here. The grid
		/// columns go along unchanged.
		/// </summary>
		[Picture]
		internal void EditFilterForm(CFilter filter, CGridColumn[] rgGridColumns, string sTitle, string sPgDone, bool fSaved)
		{
			// A project index of zero or below is passed as 0 to the area and fix-for lists, while
			// the project list itself gets filter.ixProject unchanged.
			int ixProject = filter.ixProject > 0 ? filter.ixProject : 0;
			string sCols = "", sWidths = "";
			foreach (CGridColumn col in rgGridColumns)
			{
				// Each column is its type, prefixed by its plugin id and "_" when a plugin owns
				// it. For example, columns (plugin 0, type 3) and (plugin 12, type 5) give
				// "3,12_5". The widths are listed in the same order.
				sCols += (sCols.Length > 0 ? "," : "") + (col.ixPlugin > 0 ? col.ixPlugin + "_" : "") + col.iType;
				sWidths += (sWidths.Length > 0 ? "," : "") + col.pxWidth;
			}
			Response.Write("<form method=\"post\" action=\"default.asp\">" + ProtectedFormPre("preSaveFilter"));
			Response.Write("<input type=\"hidden\" name=\"pg\" value=\"" + HtmlAttributeEncode(sPgDone) + "\" />");
			// An unsaved filter posts -1 as its id.
			Response.Write("<input type=\"hidden\" name=\"ixFilter\" value=\"" + (fSaved ? filter.ixFilter : -1) + "\" />");
			Response.Write("<input type=\"hidden\" name=\"sGridColumns\" value=\"" + sCols + "\" />");
			Response.Write("<input type=\"hidden\" name=\"sGridColumnWidths\" value=\"" + sWidths + "\" />");
			if (fSaved)
			{
				// A saved filter keeps its name in this hidden field, so the text box below posts
				// sFilterNewName instead of sFilterName.
				Response.Write("<input type=\"hidden\" name=\"sFilterName\" value=\"" + HtmlAttributeEncode(filter.sFilterName) + "\" />");
			}
			DlgBegin(sTitle);
			// This is the name error from the last attempt to save, if there was one. DlgEditClass
			// and DlgEditError mark the box with it.
			string sError = FilterEditor().sFilterNameError;
			DlgItemBegin(FB_NAME);
			Response.Write("<input type=\"text\" size=\"40\" maxlength=\"40\" name=\"" + (fSaved ? "sFilterNewName" : "sFilterName") + "\" value=\""
				+ HtmlAttributeEncode(fSaved ? filter.sFilterNewName : filter.sFilterName) + "\" class=\"" + DlgEditClass(sError) + "\" />");
			DlgEditError(sError);
			DlgItemEnd();
			FilterYesNoRow(FB_OPEN, "fOpenBugs", filter.fOpenBugs);
			FilterYesNoRow(FB_CLOSED, "fClosedBugs", filter.fClosedBugs);
			DlgItemBegin(FB_PROJECT);
			DlgListOfProjects(ACLPermission.Read, filter.ixProject, false, FB_ALL_PROJECTS, false, "filter", -1);
			DlgItemEnd();
			DlgItemBegin(FB_AREA);
			DlgListOfAreasImpl(ixProject, "ixArea", ACLPermission.Read, filter.ixArea, false, FB_ALL_AREAS, false, "filter", -1, "", false);
			DlgItemEnd();
			DlgItemBegin(FB_FIXFOR);
			DlgListOfFixFors(filter.ixFixFor, FB_ALL, false, true, ixProject, "filter", -1);
			DlgItemEnd();
			DlgItemBegin(FB_CATEGORY);
			FilterCategorySelect(filter.ixCategory);
			DlgItemEnd();
			DlgItemBegin(FB_STATUS);
			DlgListOfStatuses(filter.ixStatus, FB_ALL, false, false, false, true, "filter");
			DlgItemEnd();
			DlgItemBegin(FB_PRIORITY);
			DlgListOfPriorities(filter.ixPriority, FB_ALL_PRIORITIES, false, "filter", -1, "");
			DlgItemEnd();
			FilterPersonRow(FB_ASSIGNED_TO, "ixPersonAssignedTo", filter.ixPersonAssignedTo);
			FilterPersonRow(FB_OPENED_BY, "ixPersonOpenedBy", filter.ixPersonOpenedBy);
			FilterPersonRow(FB_RESOLVED_BY, "ixPersonResolvedBy", filter.ixPersonResolvedBy);
			FilterPersonRow(FB_CLOSED_BY, "ixPersonClosedBy", filter.ixPersonClosedBy);
			DlgItemBegin(FB_DATE_OPENED);
			DlgListOfTimeFrames(filter.openInLast, "openInLast");
			DlgItemEnd();
			DlgItemBegin(FB_DATE_RESOLVED);
			DlgListOfTimeFrames(filter.resolvedInLast, "resolvedInLast");
			DlgItemEnd();
			DlgItemBegin(FB_DATE_CLOSED);
			DlgListOfTimeFrames(filter.closedInLast, "closedInLast");
			DlgItemEnd();
			DlgItemBegin(FB_DUE);
			DlgListOfDueDates(filter.dueInNext, "dueInNext");
			DlgItemEnd();
			DlgOKCancel();
			DlgEnd();
			Response.Write("</form>");
		}

		private void FilterYesNoRow(string sLabel, string sName, bool f)
		{
			DlgItemBegin(sLabel);
			// Only one option is selected: "1" (yes) when f is true, "0" (no) otherwise.
			Response.Write("<select name=\"" + sName + "\" class=\"filter\"><option value=\"1\" " + SelectedIfTrue(f) + ">" + FB_YES + "</option><option value=\"0\" "
				+ SelectedIfTrue(!f) + ">" + FB_NO + "</option></select>");
			DlgItemEnd();
		}

		private void FilterPersonRow(string sLabel, string sName, int ixPerson)
		{
			DlgItemBegin(sLabel);
			DlgListOfNames(sName, ixPerson, FB_ALL, false, true, true, true, "filter", -1);
			DlgItemEnd();
		}

		private void FilterCategorySelect(int ixCategory)
		{
			// The list shows only categories that are not deleted, in iOrder. The "-1" option
			// stands for all categories, and the category equal to ixCategory is preselected.
			Wasabi.Runtime.ADO.RecordSet rs = GetCmd("SELECT ixCategory, sCategory FROM Category WHERE fDeleted = 0 ORDER BY iOrder").Execute();
			Response.Write("<select name=\"ixCategory\" class=\"filter\"><option value=\"-1\">-- " + FB_ALL + " --</option>");
			while (!rs.EOF)
			{
				int ix = NullToZero(rs["ixCategory"]);
				Response.Write("<option value=\"" + ix + "\" " + SelectedIfTrue(ix == ixCategory) + ">" + UnicodeClean(NullToBlank(rs["sCategory"])) + "</option>");
				rs.MoveNext();
			}
			// The record set is closed once every option is written, before the select is ended.
			CloseRS(ref rs);
			Response.Write("</select>");
		}
	}
}
