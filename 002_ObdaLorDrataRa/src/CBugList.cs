using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Lists of cases: those a filter selects or a search found, as the outline query the case
	/// list, grid and feeds read (each case with its names, its people's names and contacts, its
	/// remaining hours, its status's order, its latest event, and the latest event the current
	/// person has seen and when), and smaller lists by assignee, milestone or the current
	/// person's recent views.
	/// </summary>
	internal class CBugList
	{
		private static __Global g { get { return __Global.__Current; } }

		/// <summary>
		/// An outline query over Bug. With fColumns it selects what a case list shows, the columns
		/// plugins add for rgGridColumns included, over readable projects only.
		/// </summary>
		private static CBugOutlineQuery ListQuery(CGridColumn[] rgGridColumns, bool fColumns)
		{
			CBugOutlineQuery query = new CBugOutlineQuery();
			Plugins.Interfaces.IPluginGridColumn plugin;
			if (!fColumns)
			{
				return query;
			}
			new CBug().FillQuery(query);
			query.AddSelect("Person.sEmail AS sEmailAssignedTo");
			query.AddSelect("Person.sPhone AS sPhoneAssignedTo");
			query.DontValidate(() => query.AddSelect("(Bug.hrsCurrEst - Bug.hrsElapsed) AS hrsRemaining"));
			query.AddLeftJoin("BugView", "Bug.ixBug = BugView.ixBug AND BugView.ixPerson = @BUGLIST_ixPerson");
			query.SetParamInt("BUGLIST_ixPerson", g.GetPersonID());
			query.AddSelect("BugView.ixBugEvent AS ixBugEventLastView");
			query.AddSelect("BugView.dt AS dtLastView");
			query.AddSelect("Status.iOrder AS nStatusSort");
			query.AddSelect("BugEvent.sVerb AS sVerb");
			query.AddSelect("BugEvent.ixPerson AS ixPersonEvt");
			query.AddSelect("BugEvent.ixPersonAssignedTo AS ixPersonAssignedToEvt");
			query.AddSelect("BugEvent.sStatus AS sStatusEvt");
			query.AddSelect("BugEvent.fExternal AS bExternalEvt");
			foreach (string s in new string[] { "OpenedBy", "CommunityOpenedBy", "ResolvedBy", "ClosedBy", "LastEditedBy" })
			{
				query.AddLeftJoin("Person", "Person" + s + ".ixPerson = Bug.ixPerson" + s, "Person" + s);
				query.AddSelect("Person" + s + ".sFullName AS sPerson" + s);
				query.AddSelect("Person" + s + ".sEmail AS sEmail" + s);
				query.AddSelect("Person" + s + ".sPhone AS sPhone" + s);
			}
			query.EnforceReadPermissionsForWholeOutline = true;
			foreach (CGridColumn col in rgGridColumns ?? new CGridColumn[0])
			{
				plugin = col.ixPlugin >= 0 ? CGrid.GetPluginInstance(col.ixPlugin) : null;
				if (plugin != null)
				{
					CSelectQuery.Merge(query, plugin.GridColumnQuery(col.GetProxy()));
				}
			}
			return query;
		}

		/// <summary>The cases of sIndexList (comma-separated case numbers, as a search gives them).</summary>
		internal CBugOutlineQuery QueryIn(string sIndexList, CGridColumn[] rgGridColumns = null, bool fColumns = true)
		{
			CBugOutlineQuery query = ListQuery(rgGridColumns, fColumns);
			ArrayList list = new ArrayList();
			int ix;
			foreach (string s in (sIndexList ?? "").Split(','))
			{
				if (int.TryParse(s.Trim(), out ix))
				{
					list.Add(Conversion.CStr(ix));
				}
			}
			query.AddWhere("Bug.ixBug IN (" + (list.Count == 0 ? "-1" : string.Join(",", (string[])list.ToArray(typeof(string)))) + ")");
			return query;
		}

		/// <summary>
		/// The cases filter selects, in its order (spam areas left out with fHideSpam); unless
		/// fIgnoreMax, page ixPageNum (from 0) of the filter's maximum count.
		/// </summary>
		internal CBugOutlineQuery FilterListQuery(CFilter filter, bool fHideSpam, bool fIgnoreMax, int ixPageNum, CGridColumn[] rgGridColumns, bool fColumns)
		{
			CBugOutlineQuery query = ListQuery(rgGridColumns, fColumns);
			CSelectQuery.Merge(query, filter.GetBugsQuery(true, fHideSpam, false));
			if (!fIgnoreMax && filter.maxrecords > 0)
			{
				query.Limit = filter.maxrecords;
				if (ixPageNum > 0)
				{
					query.AddOrderBy("Bug.ixBug");
					query.Offset = ixPageNum * filter.maxrecords;
				}
			}
			return query;
		}

		internal RecordSet FilterListNow(CFilter filter, bool fHideSpam)
		{
			return FilterListQuery(filter, fHideSpam, false, 0, null, true).GetCommand().Execute();
		}

		/// <summary>The addresses (sEmail) of the people the cases rgBug (case numbers) are assigned to.</summary>
		internal RecordSet ListAssignedEmailsByBugs(string[] rgBug)
		{
			CSelectQuery query = AssignedEmailsQuery();
			ArrayList list = new ArrayList();
			int ix;
			foreach (string s in rgBug ?? new string[0])
			{
				if (int.TryParse((s ?? "").Trim(), out ix))
				{
					query.SetParamInt("ixBug" + list.Count, ix);
					list.Add("@ixBug" + list.Count);
				}
			}
			query.AddWhere("Bug.ixBug IN (" + (list.Count == 0 ? "-1" : string.Join(", ", (string[])list.ToArray(typeof(string)))) + ")");
			query.AddWhere("Bug.ixProject IN (" + g.SQLUsersProjects(1, null) + ")");
			return query.GetCommand().Execute();
		}

		/// <summary>The addresses (sEmail) of the people the cases of filter are assigned to.</summary>
		internal RecordSet ListAssignedEmailsByFilter(CFilter filter)
		{
			CSelectQuery query = filter.GetBugsQuery(false, false, true);
			query.ClearSelect();
			CSelectQuery.Merge(query, AssignedEmailsQuery());
			return query.GetCommand().Execute();
		}

		private static CSelectQuery AssignedEmailsQuery()
		{
			CSelectQuery query = new CSelectQuery("Bug");
			query.AddInnerJoin("Person", "Person.ixPerson = Bug.ixPersonAssignedTo");
			query.AddSelect("Person.sEmail AS sEmail");
			query.Distinct = true;
			return query;
		}

		/// <summary>
		/// The readable cases of milestone ixFixFor that are resolved (any status with
		/// fShowAnyStatus), by category, with their release notes.
		/// </summary>
		internal RecordSet ListResolvedByFixFor(int ixFixFor, bool fShowAnyStatus)
		{
			CCmd cmd = g.GetCmd("SELECT Bug.ixBug, Bug.ixCategory, Bug.sTitle, Bug.sReleaseNotes, Bug.ixProject, Bug.ixStatus, Bug.fOpen FROM Bug INNER JOIN Status ON Status.ixStatus = Bug.ixStatus"
				+ " WHERE Bug.ixFixFor = ?" + (fShowAnyStatus ? "" : " AND Status.fResolved = 1")
				+ " AND Bug.ixProject IN (" + g.SQLUsersProjects(1, null) + ") ORDER BY Bug.ixCategory, Bug.ixBug", "I");
			cmd.SetParam(1, ixFixFor);
			return cmd.Execute();
		}

		/// <summary>The open cases assigned to ixPerson (ixBug).</summary>
		internal RecordSet ListByAssignedTo(int ixPerson)
		{
			CCmd cmd = g.GetCmd("SELECT ixBug FROM Bug WHERE ixPersonAssignedTo = ? AND fOpen = 1 ORDER BY ixBug", "I");
			cmd.SetParam(1, ixPerson);
			return cmd.Execute();
		}

		internal int CountAssignedTo(int ixPerson)
		{
			CCmd cmd = g.GetCmd("SELECT COUNT(*) FROM Bug WHERE ixPersonAssignedTo = ? AND fOpen = 1", "I");
			cmd.SetParam(1, ixPerson);
			return cmd.ExecuteScalarInt32(0);
		}

		/// <summary>
		/// The cMax cases, wiki pages and discussion threads the current person viewed last, newest
		/// first, with what a document list shows of each (as CDocList.ListItems).
		/// </summary>
		internal RecordSet ListAllRecent(int cMax)
		{
			CCmd cmd = g.GetCmd(g.InsertQueryLimits("SELECT V.sType, V.ixItem AS ixBug, V.ixItem AS ixWikiPage, V.ixItem AS ixDiscussTopic, V.dt,"
				+ " Bug.sTitle AS sBugTitle, Bug.ixBugEventLatest, V.ixLastView AS ixBugEventLastView,"
				+ " WikiPage.ixWiki, WikiPage.sHeadline AS sWikiHeadline, WikiPage.ixRevision AS ixRevisionLatest, V.ixLastView AS ixRevisionLastView,"
				+ " DiscussTopic.ixDiscussGroup, DiscussTopic.sHeadline AS sDiscussHeadline, DiscussGroup.sURLName,"
				+ " (SELECT COUNT(*) FROM DiscussTopic R WHERE R.ixDiscussTopicParent = DiscussTopic.ixDiscussTopic) AS cReplies,"
				+ " (SELECT MAX(R.ixDiscussTopic) FROM DiscussTopic R WHERE R.ixDiscussTopicParent = DiscussTopic.ixDiscussTopic) AS ixDiscussTopicLatest,"
				+ " V.ixLastView AS ixDiscussTopicLastView,"
				+ " (SELECT COUNT(*) FROM DocListItem F INNER JOIN DocList D ON D.ixDocList = F.ixDocList WHERE D.ixPerson = ? AND D.fFavorites = 1 AND F.sType = V.sType AND F.ixItem = V.ixItem) AS fFavorite"
				+ " FROM (SELECT 'Bug' AS sType, ixBug AS ixItem, dt, ixBugEvent AS ixLastView FROM BugView WHERE ixPerson = ?"
				+ " UNION ALL SELECT 'WikiPage', ixWikiPage, dt, ixRevision FROM WikiPageView WHERE ixPerson = ?"
				+ " UNION ALL SELECT 'DiscussTopic', ixDiscussTopicFirst, dt, ixDiscussTopicLast FROM DiscussTopicView WHERE ixPerson = ?) V"
				+ " LEFT JOIN Bug ON V.sType = 'Bug' AND Bug.ixBug = V.ixItem"
				+ " LEFT JOIN WikiPage ON V.sType = 'WikiPage' AND WikiPage.ixWikiPage = V.ixItem"
				+ " LEFT JOIN DiscussTopic ON V.sType = 'DiscussTopic' AND DiscussTopic.ixDiscussTopic = V.ixItem"
				+ " LEFT JOIN DiscussGroup ON DiscussGroup.ixDiscussGroup = DiscussTopic.ixDiscussGroup"
				+ " ORDER BY V.dt DESC", cMax), "IIII");
			int ixPerson = g.GetPersonID();
			for (int i = 1; i <= 4; i++)
			{
				cmd.SetParam(i, ixPerson);
			}
			return cmd.Execute();
		}
	}

	internal partial class __Global
	{
		internal void CBugList_was()
		{
		}
	}
}
