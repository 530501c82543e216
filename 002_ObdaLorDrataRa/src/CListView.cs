using System.Collections;
using System.Collections.Generic;
using Wasabi.Runtime;
using ObdaLor.DrataRa.Plugins.Interfaces;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The case list of a list or search page: the cases of ListDetails.outline as a table, one
	/// row a case (subcases indented under their parents, rows that are only there as family of a
	/// match greyed), in the person's grid columns or, in list view, as WriteBug draws a case; and
	/// the summary under it: paging, the total and the estimates of the cases shown.
	/// </summary>
	internal class CListView
	{
		// The site's default grid columns (CDispatcher.PopulateGridColumn).
		internal static readonly GridColumnType[] rgListViewTypes = { GridColumnType.Category, GridColumnType.CaseNumber, GridColumnType.Title, GridColumnType.Status, GridColumnType.AssignedTo, GridColumnType.Priority };

		private ListDetails oDetails;
		// Of the rows RenderTable wrote that match the list or search.
		private int cRows, cNoEstimate;
		// The rows written in list view (WriteBug numbers them for the bulk boxes), and the place
		// of each case in the outline (that of its plugin cells).
		private int cRowsWritten;
		private Dictionary<int, int> dictIndex = new Dictionary<int, int>();
		private double hrsRemaining, hrsElapsed;

		static private __Global g { get { return __Global.__Current; } }

		internal CListView(ListDetails oDetails)
		{
			this.oDetails = oDetails;
		}

		/// <summary>
		/// The table of cases, one row a case (WriteBug in list view, a cell a column in the
		/// grid); grouped under a heading row per value when the list is sorted by a groupable
		/// column, each group showing its cases with their family (DeepTreeCopyForListGroup);
		/// a "none" row when there is no case.
		/// </summary>
		internal void RenderTable(bool fSearch)
		{
			CGridColumn[] rgCols = oDetails.fGridView ? System.Array.FindAll(oDetails.rgGridColumns ?? new CGridColumn[0], col => col.fVisible) : new CGridColumn[0];
			CBugOutlineNode[] rgNodes = oDetails.outline == null ? new CBugOutlineNode[0] : oDetails.outline.FlatArray;
			Dictionary<CGridColumn, string[]> dictPluginCells = PluginCells(rgCols, rgNodes);
			string sGroupBy = g.GetGroupByNameFromIndex(oDetails.nGroupBy), sValue;
			List<string> listGroups = new List<string>();
			for (int i = 0; i < rgNodes.Length; i++)
			{
				dictIndex[rgNodes[i].ixBug] = i;
				if (rgNodes[i].MatchesQuery && !listGroups.Contains(sValue = g.GetGroupByValue(rgNodes[i], sGroupBy))) listGroups.Add(sValue);
			}
			g.ListWrapperBegin();
			g.Response.Write("<table id=\"bugGrid\" class=\"bugGrid\" cellspacing=\"0\" cellpadding=\"0\">");
			if (oDetails.fGridView)
			{
				g.Response.Write("<tr class=\"grid-header\"><th class=\"bulk\"></th>");
				foreach (CGridColumn col in rgCols)
				{
					int iSortState = g.GetSortState(col.iType, col.ixPlugin);
					g.Response.Write("<th style=\"width:" + col.DisplayWidth() + "px\">" + g.UnicodeClean(col.sTitle)
						+ (iSortState > 0 ? "<img class=\"sortArrow\" src=\"" + g.GetSortArrowSrc(iSortState, col.iType) + "\" alt=\"\" />" : "") + "</th>");
				}
				g.Response.Write("</tr>");
			}
			// Not grouped, the one group is every case ("" is the value of no column).
			foreach (string sGroup in listGroups)
			{
				CListGroup listGroup = new CListGroup { sGroupByName = sGroupBy, sGroupByValue = sGroup };
				if (sGroupBy.Length > 0) g.Response.Write("<tr class=\"g-group\"><th colspan=\"999\">" + g.UnicodeClean(sGroup.Length > 0 ? sGroup : "-") + "</th></tr>");
				foreach (CBugOutlineNode root in oDetails.outline.Roots)
				{
					if (root.HasChildren || sGroup == g.GetGroupByValue(root, sGroupBy))
						Rows(root.DeepTreeCopyForListGroup(listGroup), rgCols, dictPluginCells);
				}
			}
			if (rgNodes.Length == 0) g.NoResultsRow();
			g.Response.Write("</table>");
			g.ListWrapperEnd();
		}

		/// <summary>
		/// The row of a case of a group's outline and those of its family under it (when one of
		/// them is in the group; those the list shows), greyed when it is only there as family: in
		/// list view as WriteBug draws a case, in the grid its bulk box and a cell a column.
		/// </summary>
		private void Rows(CBugOutlineNode node, CGridColumn[] rgCols, Dictionary<CGridColumn, string[]> dictPluginCells)
		{
			if (!dictIndex.ContainsKey(node.ixBug) || node.Parent == null && !node.MatchesListGroup && !node.ContainsSubtreeListGroupMatch) return;
			if (node.MatchesListGroup) Count(node);
			g.Response.Write("<tr class=\"" + (node.MatchesListGroup ? "g-r" : "g-r-context") + "\" id=\"bugRow" + node.ixBug + "\">");
			if (oDetails.fGridView)
			{
				g.Response.Write("<td class=\"bulk\">");
				g.GridCheckbox(node.ixBug, g.GetActionBits(node.data, false), false);
				g.Response.Write("</td>");
				foreach (CGridColumn col in rgCols)
					g.Response.Write("<td>" + (col.ixPlugin >= 0 ? dictPluginCells[col][dictIndex[node.ixBug]] : Cell(col, node)) + "</td>");
			}
			else
			{
				g.Response.Write("<td>");
				g.WriteBug(node.data, cRowsWritten++);
				g.Response.Write("</td>");
			}
			g.Response.Write("</tr>");
			foreach (CBugOutlineNode child in node.listChildren)
				Rows(child, rgCols, dictPluginCells);
		}

		/// <summary>
		/// Paging (when the list is cut into pages), how many of how many cases are shown with a
		/// link to all of them when that is not all, and the hours of the cases shown. The total
		/// of a search is the searcher's (maybe approximate); that of a filter is counted.
		/// </summary>
		internal void RenderSummary(bool fIgnoreMax, bool fSearch, int nSearchLimit, bool fExplicitType)
		{
			int cMax, cTotal;
			bool fExact = true;
			CFilter cf = oDetails.cf;
			if (fSearch || cf.IsSearchFilter())
			{
				cTotal = oDetails.cSearchTotal;
				fExact = oDetails.fSearchTotalIsExact;
			}
			else
			{
				cTotal = cf.GetBugsQuery(false, oDetails.fHideSpam, true).GetCommand().ExecuteScalarInt32(0);
			}
			cMax = fIgnoreMax ? -1 : (fSearch ? nSearchLimit : (cf.maxrecords > 0 ? cf.maxrecords : -1));
			g.Response.Write("<table class=\"listSummary\" cellspacing=\"0\" cellpadding=\"0\">");
			if (cMax > 0) g.PageSummary(cMax, cTotal, fExact, fSearch, fExplicitType, oDetails.ixPageNum);
			g.CaseTotalSummaryHeading(cRows, cMax, cTotal, fExact, fSearch, fIgnoreMax, fExplicitType);
			if (cRows > 0) g.EstimateSummary(cNoEstimate, hrsRemaining, hrsElapsed);
			g.Response.Write("</table>");
		}

		/// <summary>Adds an open or closed case to the totals: its hours, and whether it lacks an estimate.</summary>
		private void Count(CBugOutlineNode node)
		{
			double hrsCurrEst = Conversion.NullToZeroDbl(node.data["hrsCurrEst"]), hrsCaseElapsed = Conversion.NullToZeroDbl(node.data["hrsElapsed"]);
			cRows++;
			hrsElapsed += hrsCaseElapsed;
			if (!Conversion.NullToBool(node.data["fOpen"])) return;
			if (hrsCurrEst == 0) cNoEstimate++;
			else if (hrsCurrEst > hrsCaseElapsed) hrsRemaining += hrsCurrEst - hrsCaseElapsed;
		}

		/// <summary>The HTML of a built-in column's cell, from the case's row; titles indented by the case's depth.</summary>
		internal static string Cell(CGridColumn col, CBugOutlineNode node)
		{
			Hashtable data = node.data;
			string sPerson = ((GridColumnType)col.iType).ToString(), sIndent = node.Depth > 0 ? "<span style=\"padding-left:" + (16 * node.Depth) + "px\"></span>" : "";
			object o = null;
			switch ((GridColumnType)col.iType)
			{
				case GridColumnType.Category: return g.GridContentCategory(true, Conversion.NullToZero(data["ixCategory"]));
				case GridColumnType.CaseNumber: return g.GridContentCaseNumber(true, node.ixBug, Conversion.NullToZero(data["ixBugEventLatest"]), Conversion.NullToZero(data["ixBugEventLastView"]));
				case GridColumnType.Title: return sIndent + g.GridContentTitle(true, data, node);
				case GridColumnType.TitleComment: return sIndent + g.GridContentTitleComment(true, data, node);
				case GridColumnType.TitleEvent: return sIndent + g.GridContentTitleEvent(true, data, node);
				case GridColumnType.Status: return g.GridContentStatus(true, Conversion.NullToZero(data["ixStatus"]), !Conversion.NullToBool(data["fOpen"]), Conversion.NullToZero(data["nStatusSort"]));
				case GridColumnType.AssignedTo:
					return g.GridContentAssignedTo(true, Conversion.NullToZero(data["fOpen"]), Conversion.NullToZero(data["ixPersonAssignedTo"]), g.NullToBlank(data["sPhoneAssignedTo"]), g.NullToBlank(data["sEmailAssignedTo"]), g.NullToBlank(data["sPersonAssignedTo"]));
				case GridColumnType.RemainingTime: return g.GridContentRemainingTime(true, data, node);
				case GridColumnType.Priority: return g.GridContentPriority(true, Conversion.NullToZero(data["ixPriority"]), g.NullToBlank(data["sPriority"]));
				case GridColumnType.Project: return g.GridContentProject(true, g.NullToBlank(data["sProject"]));
				case GridColumnType.Area: return g.GridContentArea(true, g.NullToBlank(data["sArea"]));
				case GridColumnType.Custom1: return g.GridContentVersion(true, g.NullToBlank(data["sVersion"]));
				case GridColumnType.Custom2: return g.GridContentComputer(true, g.NullToBlank(data["sComputer"]));
				case GridColumnType.Occurrences: return g.GridContentOccurrences(Conversion.NullToZero(data["c"]));
				case GridColumnType.Due: return g.GridContentDueDate(true, Conversion.NullToInvalidDate(data["dtDue"]));
				case GridColumnType.Correspondent: return g.GridContentCustomerEmail(true, g.NullToBlank(data["sCustomerEmail"]));
				case GridColumnType.LastUpdated: return g.GridContentLastUpdated(true, Conversion.NullToInvalidDate(data["dtLastUpdated"]));
				case GridColumnType.FixFor: return g.GridContentFixFor(true, Conversion.NullToZero(data["ixFixFor"]), g.NullToBlank(data["sFixFor"]), Conversion.NullToInvalidDate(data["dtFixFor"]));
				case GridColumnType.DateOpened: case GridColumnType.DateOpenedRev: o = data["dtOpened"]; break;
				case GridColumnType.DateResolved: o = data["dtResolved"]; break;
				case GridColumnType.DateClosed: o = data["dtClosed"]; break;
				case GridColumnType.ElapsedTime: return g.SFromHours(Conversion.NullToZeroDbl(data["hrsElapsed"]));
				case GridColumnType.OpenedBy:
					return g.GridContentOpenedBy(true, Conversion.NullToZero(data["ixPersonOpenedBy"]), g.NullToBlank(data["sPhoneOpenedBy"]), g.NullToBlank(data["sEmailOpenedBy"]), g.NullToBlank(data["sPersonOpenedBy"]));
				case GridColumnType.CommunityOpenedBy:
					return g.GridContentCommunityOpenedBy(true, Conversion.NullToZero(data["ixPersonCommunityOpenedBy"]), g.NullToBlank(data["sPhoneCommunityOpenedBy"]), g.NullToBlank(data["sEmailCommunityOpenedBy"]), g.NullToBlank(data["sPersonCommunityOpenedBy"]));
				case GridColumnType.ResolvedBy: case GridColumnType.ClosedBy: case GridColumnType.LastEditedBy:
					return g.GridContentDoneBy(true, Conversion.NullToZero(data["ixPerson" + sPerson]), g.NullToBlank(data["sPhone" + sPerson]), g.NullToBlank(data["sEmail" + sPerson]), g.NullToBlank(data["sPerson" + sPerson]));
				case GridColumnType.EstimateCurrent: return g.GridContentEstimateCurrent(true, data, node);
				case GridColumnType.LastSeenByMe: return g.GridContentLastSeen(true, Conversion.NullToInvalidDate(data["dtLastView"]));
				case GridColumnType.EstimateOriginal: return g.GridContentEstimateOriginal(true, data, node);
				case GridColumnType.Favorite: return g.GridContentFavorite(true, node.ixBug);
				case GridColumnType.Tags: return g.GridContentTags(true, string.Join(":", CTag.ListForBug(node.ixBug)));
			}
			return o is System.DateTime ? g.CTZsDateFromUTC((System.DateTime)o) : "";
		}

		/// <summary>
		/// The cells of each plugin column, asked of the plugin once for all the rows; a column
		/// whose plugin is missing or fails stays empty (the failure is reported).
		/// </summary>
		private static Dictionary<CGridColumn, string[]> PluginCells(CGridColumn[] rgCols, CBugOutlineNode[] rgNodes)
		{
			Dictionary<CGridColumn, string[]> dict = new Dictionary<CGridColumn, string[]>();
			Plugins.Entity.CBug[] rgBugs = null;
			foreach (CGridColumn col in rgCols)
			{
				if (col.ixPlugin < 0) continue;
				string[] rgs = new string[rgNodes.Length];
				IPluginGridColumn plugin = CGrid.GetPluginInstance(col.ixPlugin);
				if (plugin != null)
				{
					if (rgBugs == null)
					{
						CBug[] rg = new CBug[rgNodes.Length];
						for (int i = 0; i < rg.Length; i++)
						{
							rg[i] = new CBug();
							rg[i].LoadNonEditable(Conversion.CStr(rgNodes[i].ixBug));
						}
						rgBugs = CBug.WrapWithProxyArray(rg);
					}
					try
					{
						string[] rgsPlugin = plugin.GridColumnDisplay(col.GetProxy(), rgBugs, false) ?? new string[0];
						System.Array.Copy(rgsPlugin, rgs, System.Math.Min(rgs.Length, rgsPlugin.Length));
					}
					catch (System.Exception e)
					{
						UI.PluginErrors.Add(e, col.ixPlugin);
					}
				}
				dict[col] = rgs;
			}
			return dict;
		}
	}

	internal partial class __Global : GlobalBase
	{
		internal void CListView_was() { }

		/// <summary>
		/// The row column whose value groups a list sorted by sort type nGroupBy (a
		/// CGrid.SortTypes); "" when that sort does not group.
		/// </summary>
		internal string GetGroupByNameFromIndex(int nGroupBy)
		{
			switch ((CGrid.SortTypes)nGroupBy)
			{
				case CGrid.SortTypes.OpenClosed: return "fOpen";
				case CGrid.SortTypes.BugProject: return "sProject";
				case CGrid.SortTypes.BugArea: return "sArea";
				case CGrid.SortTypes.BugAssignedToUser: return "sPersonAssignedTo";
				case CGrid.SortTypes.BugStatus: return "sStatus";
				case CGrid.SortTypes.BugPriority: return "sPriority";
				case CGrid.SortTypes.BugFixFor: return "sFixFor";
				case CGrid.SortTypes.BugCategory: return "sCategory";
				case CGrid.SortTypes.BugVersion: return "sVersion";
				case CGrid.SortTypes.BugComputer: return "sComputer";
				case CGrid.SortTypes.BugCorrespondenseUser: return "sCustomerEmail";
				default: return "";
			}
		}

		/// <summary>The case's value of the grouping column, as text ("" with no column or no value).</summary>
		internal string GetGroupByValue(CBugOutlineNode node, string sGroupByName)
		{
			return string.IsNullOrEmpty(sGroupByName) || node.data == null ? "" : NullToBlank(node.data[sGroupByName]);
		}

		/// <summary>A row of the list summary: the label and its value, HTML-encoded.</summary>
		internal void SummaryRow(string sLabel, string sValue)
		{
			SummaryRowNoClean(sLabel, UnicodeClean(sValue));
		}

		/// <summary>A row of the list summary whose value is HTML already.</summary>
		internal void SummaryRowNoClean(string sLabel, string sValueHtml)
		{
			Response.Write("<tr><th>" + sLabel + "</th><td>" + sValueHtml + "</td></tr>");
		}
	}
}
