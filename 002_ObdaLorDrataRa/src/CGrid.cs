namespace ObdaLor.DrataRa
{
	using Wasabi.Runtime;
	using ObdaLor.DrataRa.Database;
	using ObdaLor.DrataRa.Plugins.Interfaces;

	/// <summary>
	/// The case list grid: its sort types (numbered as stored in Filter and GridColumn rows; a
	/// built-in sort at or above 100 is the same sort reversed), the plugin columns' owners, the
	/// ORDER BY a sort puts on a case query and the default width of a column.
	/// </summary>
	internal class CGrid
	{
		internal enum SortTypes
		{
			BugNumber = 0,
			OpenClosed,
			BugTitle,
			BugProject,
			BugArea,
			BugOpenedByUser,
			BugAssignedToUser,
			BugStatus,
			BugPriority,
			DateOpenedNewFirst,
			DateOpenedOldFirst,
			BugFixFor,
			BugCategory,
			LastUpdateNewFirst,
			BugDueDate,
			Unsorted,
			Group,
			BugResolvedDate,
			BugClosedDate,
			BugVersion,
			BugComputer,
			BugRemainingTime,
			BugElapsedTime,
			BugCorrespondenseUser,
			BugDuplicates,
			BugResolvedByUser,
			BugCurrentEstimate,
			LastViewedBugsFirst,
			BugOriginalEstimate,
			EstimatedActualRatio,
			BugClosedByUser,
			BugLastEditedByUser,
			BugTag,
			BugCommunityOpenedByUser,
			WikiPageByTitle,
			Article,
			ArticleLastEditDate,
			ArticleLastEditDateUserName
		}

		/// <summary>
		/// The grid-column plugin with this ix, or null when it is missing or not a grid-column
		/// plugin.
		/// </summary>
		internal static IPluginGridColumn GetPluginInstance(int ixPlugin)
		{
			CPlugin plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
			return plugin == null ? null : plugin.Instance as IPluginGridColumn;
		}

		private static string PersonName(string sCol)
		{
			return "(SELECT sFullName FROM Person WHERE Person.ixPerson = Bug." + sCol + ")";
		}

		/// <summary>
		/// The SQL a built-in sort orders by, ascending, or null for sorts that keep the query's
		/// order. Types whose natural order is newest first (9, 13, 27) come out reversed.
		/// </summary>
		internal static string SortSql(int iType, out bool fReverse)
		{
			fReverse = false;
			switch ((SortTypes)(iType % 100))
			{
				case SortTypes.BugNumber: return "Bug.ixBug";
				case SortTypes.OpenClosed: fReverse = true; return "Bug.fOpen";
				case SortTypes.BugTitle: return "Bug.sTitle";
				case SortTypes.BugProject: return "(SELECT sProject FROM Project WHERE Project.ixProject = Bug.ixProject)";
				case SortTypes.BugArea: return "(SELECT sArea FROM Area WHERE Area.ixArea = Bug.ixArea)";
				case SortTypes.BugOpenedByUser: return PersonName("ixPersonOpenedBy");
				case SortTypes.BugAssignedToUser: return PersonName("ixPersonAssignedTo");
				case SortTypes.BugStatus: return "(SELECT iOrder FROM Status WHERE Status.ixStatus = Bug.ixStatus)";
				case SortTypes.BugPriority: return "Bug.ixPriority";
				case SortTypes.DateOpenedNewFirst: fReverse = true; return "Bug.dtOpened";
				case SortTypes.DateOpenedOldFirst: return "Bug.dtOpened";
				case SortTypes.BugFixFor: return "(SELECT dt FROM FixFor WHERE FixFor.ixFixFor = Bug.ixFixFor)";
				case SortTypes.BugCategory: return "Bug.ixCategory";
				case SortTypes.LastUpdateNewFirst: fReverse = true; return "(SELECT MAX(dt) FROM BugEvent WHERE BugEvent.ixBug = Bug.ixBug)";
				case SortTypes.BugDueDate: return "Bug.dtDue";
				case SortTypes.BugResolvedDate: return "Bug.dtResolved";
				case SortTypes.BugClosedDate: return "Bug.dtClosed";
				case SortTypes.BugVersion: return "Bug.sVersion";
				case SortTypes.BugComputer: return "Bug.sComputer";
				case SortTypes.BugRemainingTime: return "(Bug.hrsCurrEst - Bug.hrsElapsed)";
				case SortTypes.BugElapsedTime: return "Bug.hrsElapsed";
				case SortTypes.BugCorrespondenseUser: return "Bug.sCustomerEmail";
				case SortTypes.BugDuplicates: return "Bug.c";
				case SortTypes.BugResolvedByUser: return PersonName("ixPersonResolvedBy");
				case SortTypes.BugCurrentEstimate: return "Bug.hrsCurrEst";
				case SortTypes.LastViewedBugsFirst: fReverse = true; return "(SELECT MAX(dt) FROM BugView WHERE BugView.ixBug = Bug.ixBug)";
				case SortTypes.BugOriginalEstimate: return "Bug.hrsOrigEst";
				case SortTypes.BugClosedByUser: return PersonName("ixPersonClosedBy");
				case SortTypes.BugLastEditedByUser: return PersonName("ixPersonLastEditedBy");
				case SortTypes.BugCommunityOpenedByUser: return PersonName("ixPersonCommunityOpenedBy");
				default: return null;
			}
		}

		/// <summary>
		/// Adds the sort's ORDER BY to a case query. A plugin sort merges the plugin's own sort
		/// query in; a sort with no SQL (unsorted, group, tag...) adds nothing.
		/// </summary>
		internal void AddSortToQuery(CFilterSort sort, CSelectQuery query)
		{
			bool fReverse;
			string sSql;
			if (sort.ixPlugin >= 0)
			{
				IPluginGridColumn plugin = GetPluginInstance(sort.ixPlugin);
				if (plugin != null && sort.GetGridColumn() != null)
					CSelectQuery.Merge(query, plugin.GridColumnSortQuery(sort.GetGridColumn(), sort.fDescending, false));
				return;
			}
			sSql = SortSql(sort.iType, out fReverse);
			if (sSql != null)
				query.DontValidate(() => query.AddOrderBy(sSql + ((sort.fDescending != fReverse) ? " DESC" : " ASC")));
		}

		/// <summary>
		/// Default pixel width of a built-in column of this type: titles are wide, numbers and
		/// flags narrow, the rest in between.
		/// </summary>
		internal int DefaultColWidth(int iColType)
		{
			switch ((GridColumnType)iColType)
			{
				case GridColumnType.Title: case GridColumnType.TitleComment: case GridColumnType.TitleEvent: return 400;
				case GridColumnType.CaseNumber: return 60;
				case GridColumnType.Priority: case GridColumnType.RemainingTime: case GridColumnType.ElapsedTime: case GridColumnType.Occurrences: return 80;
				default: return 120;
			}
		}
	}

	internal partial class __Global
	{
		private CGrid g_grid;

		internal CGrid Grid()
		{
			if (g_grid == null)
				g_grid = new CGrid();
			return g_grid;
		}
	}
}
