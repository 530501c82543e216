using System.Collections.Generic;
using Wasabi.Runtime;
using ObdaLor.DrataRa.Plugins.Interfaces;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The case list of a list or search page: the cases of ListDetails.outline as a table, one
	/// row a case (subcases indented under their parents, rows that are only there as family of a
	/// match greyed), in the person's grid columns or, in list view, a fixed set of them; and the
	/// summary under it: paging, the total and the estimates of the cases shown.
	/// </summary>
	internal class CListView
	{
		internal static readonly GridColumnType[] rgListViewTypes = { GridColumnType.Category, GridColumnType.CaseNumber, GridColumnType.Title, GridColumnType.Status, GridColumnType.AssignedTo, GridColumnType.Priority };

		private ListDetails oDetails;
		// Of the rows RenderTable wrote that match the list or search.
		private int cRows, cNoEstimate;
		private double hrsRemaining, hrsElapsed;

		static private __Global g { get { return __Global.__Current; } }

		internal CListView(ListDetails oDetails)
		{
			this.oDetails = oDetails;
		}

		/// <summary>
		/// The table of cases, grouped under a heading row per value when the list is sorted by
		/// a groupable column; a "none" row when there is no case.
		/// </summary>
		internal void RenderTable(bool fSearch)
		{
			CGridColumn[] rgCols = Columns();
			CBugOutlineNode[] rgNodes = oDetails.outline == null ? new CBugOutlineNode[0] : oDetails.outline.FlatArray;
			Dictionary<CGridColumn, string[]> dictPluginCells = PluginCells(rgCols, rgNodes);
			string sGroupBy = g.GetGroupByNameFromIndex(oDetails.nGroupBy), sGroup = null, sValue;
			g.ListWrapperBegin();
			g.Response.Write("<table id=\"bugGrid\" class=\"bugGrid\" cellspacing=\"0\" cellpadding=\"0\"><tr class=\"grid-header\"><th class=\"bulk\"></th>");
			foreach (CGridColumn col in rgCols)
				g.Response.Write("<th style=\"width:" + col.DisplayWidth() + "px\">" + g.UnicodeClean(col.sTitle) + "</th>");
			g.Response.Write("</tr>");
			for (int i = 0; i < rgNodes.Length; i++)
			{
				CBugOutlineNode node = rgNodes[i];
				if (sGroupBy.Length > 0 && node.Depth == 0 && (sValue = g.GetGroupByValue(node, sGroupBy)) != sGroup)
				{
					sGroup = sValue;
					g.Response.Write("<tr class=\"g-group\"><th colspan=\"999\">" + g.UnicodeClean(sValue.Length > 0 ? sValue : "-") + "</th></tr>");
				}
				if (node.MatchesQuery) Count(node);
				g.Response.Write("<tr class=\"" + (node.MatchesQuery ? "g-r" : "g-r-context") + "\" id=\"bugRow" + node.ixBug + "\"><td class=\"bulk\"><input type=\"checkbox\" name=\"ixBug\" value=\"" + node.ixBug + "\" /></td>");
				foreach (CGridColumn col in rgCols)
					g.Response.Write("<td>" + (col.ixPlugin >= 0 ? dictPluginCells[col][i] : Cell(col, node)) + "</td>");
				g.Response.Write("</tr>");
			}
			if (rgNodes.Length == 0) g.NoResultsRow();
			g.Response.Write("</table>");
			g.ListWrapperEnd();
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

		private CGridColumn[] Columns()
		{
			List<CGridColumn> list = new List<CGridColumn>();
			if (oDetails.fGridView && oDetails.rgGridColumns != null)
			{
				foreach (CGridColumn col in oDetails.rgGridColumns)
					if (col.fVisible) list.Add(col);
			}
			else
			{
				foreach (GridColumnType t in rgListViewTypes)
					list.Add(new CGridColumn(null, -1, (int)t, true));
			}
			return list.ToArray();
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

		/// <summary>The HTML of a built-in column's cell, from the case's row.</summary>
		internal static string Cell(CGridColumn col, CBugOutlineNode node)
		{
			string sCol = null;
			object o;
			string sLink = "default.asp?" + node.ixBug;
			switch ((GridColumnType)col.iType)
			{
				case GridColumnType.CaseNumber: return "<a href=\"" + sLink + "\">" + node.ixBug + "</a>";
				case GridColumnType.Title: case GridColumnType.TitleComment: case GridColumnType.TitleEvent:
					return "<a class=\"title\" style=\"margin-left:" + (16 * node.Depth) + "px\" href=\"" + sLink + "\">" + g.UnicodeClean(node.data["sTitle"]) + "</a>";
				case GridColumnType.Priority: return g.UnicodeClean(g.NullToZero(node.data["ixPriority"]) + " - " + g.NullToBlank(node.data["sPriority"]));
				case GridColumnType.Category: sCol = "sCategory"; break;
				case GridColumnType.Status: sCol = "sStatus"; break;
				case GridColumnType.AssignedTo: sCol = "sPersonAssignedTo"; break;
				case GridColumnType.Project: sCol = "sProject"; break;
				case GridColumnType.Area: sCol = "sArea"; break;
				case GridColumnType.FixFor: sCol = "sFixFor"; break;
				case GridColumnType.Custom1: sCol = "sVersion"; break;
				case GridColumnType.Custom2: sCol = "sComputer"; break;
				case GridColumnType.Correspondent: sCol = "sCustomerEmail"; break;
				case GridColumnType.Occurrences: sCol = "c"; break;
				case GridColumnType.Due: sCol = "dtDue"; break;
				case GridColumnType.LastUpdated: sCol = "dtLastUpdated"; break;
				case GridColumnType.DateOpened: case GridColumnType.DateOpenedRev: sCol = "dtOpened"; break;
				case GridColumnType.DateResolved: sCol = "dtResolved"; break;
				case GridColumnType.DateClosed: sCol = "dtClosed"; break;
				case GridColumnType.OpenedBy: case GridColumnType.CommunityOpenedBy: case GridColumnType.ResolvedBy: case GridColumnType.ClosedBy: case GridColumnType.LastEditedBy:
					sCol = "sPerson" + (GridColumnType)col.iType; break;
				case GridColumnType.LastSeenByMe: sCol = "dtLastView"; break;
				case GridColumnType.Tags: return g.GridContentTags(true, string.Join(":", CTag.ListForBug(node.ixBug)));
				case GridColumnType.Favorite:
					return g.Response.PictureOf<string, int, string, bool?, string>(g.FavoriteToggleIcon, __Global.SEARCH_TYPE_BUG, node.ixBug, null, g.NullToZero(node.data["fFavorite"]) > 0, null);
				case GridColumnType.ElapsedTime: return g.SFromHours(Conversion.NullToZeroDbl(node.data["hrsElapsed"]));
				case GridColumnType.EstimateCurrent: return g.SFromHours(Conversion.NullToZeroDbl(node.data["hrsCurrEst"]));
				case GridColumnType.EstimateOriginal: return g.SFromHours(Conversion.NullToZeroDbl(node.data["hrsOrigEst"]));
				case GridColumnType.RemainingTime:
					return g.SFromHours(System.Math.Max(0, Conversion.NullToZeroDbl(node.data["hrsCurrEst"]) - Conversion.NullToZeroDbl(node.data["hrsElapsed"])));
			}
			o = sCol == null ? null : node.data[sCol];
			return o is System.DateTime ? g.CTZsDateFromUTC((System.DateTime)o) : g.UnicodeClean(g.NullToBlank(o));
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
